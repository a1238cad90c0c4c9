using QUAREFEN.Stubs;

namespace QUAREFEN.Funkspiel.Client.Configuration
{
    /// <summary>
    /// Angaben zum Server, mit dem das Programm arbeitet
    /// </summary>
    public static class ServerConfiguration
    {
        /// <summary>
        /// Der Name des Funkspiels
        /// </summary>
        public static string FunkspielName
        {
            get { return GameServer.Instance.Name; }
        }
    }
}
