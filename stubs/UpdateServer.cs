// Stand-in for the update server that publishes new program versions.
// It publishes no version unless a test calls Publish; it answers from what it was given.
using System;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Der Update-Server
    /// </summary>
    public class UpdateServer
    {
        private static readonly UpdateServer instance = new UpdateServer();
        private readonly object sync = new object();
        private Version version;
        private byte[] package;

        public static UpdateServer Instance
        {
            get { return instance; }
        }

        private UpdateServer()
        {
            IsRunning = true;
        }

        /// <summary>
        /// True, solange der Server erreichbar ist
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// Veröffentlicht eine Version mit ihrem Paket (null: ohne Datei)
        /// </summary>
        public void Publish(Version newVersion, byte[] newPackage)
        {
            lock (sync)
            {
                version = newVersion;
                package = newPackage;
            }
        }

        /// <summary>
        /// Die neueste veröffentlichte Version; null, wenn keine veröffentlicht ist
        /// </summary>
        public Version NewestVersion
        {
            get
            {
                lock (sync)
                {
                    return version;
                }
            }
        }

        /// <summary>
        /// Das Paket der neuesten Version; null, wenn es keines gibt
        /// </summary>
        public byte[] Download()
        {
            lock (sync)
            {
                return package;
            }
        }
    }
}
