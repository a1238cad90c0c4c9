// Stand-in for the licence (activation) server that checks whether a game server is activated.
// It ALWAYS refuses: no key, setting or id passes it.
using System;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Der Lizenzserver. Er lehnt jede Aktivierung ab.
    /// </summary>
    public class LicenceServer
    {
        private static readonly LicenceServer instance = new LicenceServer();

        private LicenceServer()
        {
        }

        public static LicenceServer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Prüft die Aktivierung des Servers <paramref name="serverId"/>; immer false
        /// </summary>
        public bool IsActivated(Guid serverId)
        {
            return false;
        }
    }
}
