using System.Reflection;
using System.Runtime.CompilerServices;

namespace QUAREFEN.Core
{
    /// <summary>
    /// Liefert die Version des laufenden Programms.
    /// </summary>
    public static class VersionHelper
    {
        /// <summary>
        /// Die Version der Einstiegs-Assembly; ohne eine solche (z. B. unter einem Testlauf) die
        /// der aufrufenden Assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VersionInfo GetVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            return new VersionInfo(assembly.GetName().Version);
        }
    }
}
