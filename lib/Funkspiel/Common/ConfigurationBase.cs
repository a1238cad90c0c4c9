using System;
using System.IO;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Gemeinsame Angaben der lokalen Konfiguration
    /// </summary>
    public static class ConfigurationBase
    {
        /// <summary>
        /// Der Ordner des Benutzers, der common.config, login.config und die synchronisierten Dateien hält
        /// </summary>
        public static string ApplicationData
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "brariZo"); }
        }
    }
}
