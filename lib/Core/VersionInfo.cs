using System;

namespace QUAREFEN.Core
{
    /// <summary>
    /// Versionsangabe eines Programms.
    /// </summary>
    public class VersionInfo
    {
        public VersionInfo(Version version)
        {
            Version = version;
        }

        /// <summary>
        /// Die Versionsnummer
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Die Version als Text, z. B. "1.2.3.4"
        /// </summary>
        public string Name
        {
            get { return Version.ToString(); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
