using System;
using QUAREFEN.Stubs;
using QUAREFEN.UpdateSystem;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Fragt den Update-Server nach neuen Versionen und lädt sie herunter.
    /// </summary>
    public class UpdateService : BaseService
    {
        /// <summary>
        /// Meldet den Fortschritt eines Downloads
        /// </summary>
        public event EventHandler<DownloadStateChangedEventArgs> DownloadStateChanged;

        /// <summary>
        /// Ruft die neueste veröffentlichte Version ab (null, wenn keine veröffentlicht ist)
        /// </summary>
        public ServiceError GetNewestVersion(out Version version)
        {
            version = null;
            if (!UpdateServer.Instance.IsRunning)
            {
                return ServiceError.ServerUnavailable;
            }

            version = UpdateServer.Instance.NewestVersion;
            return ServiceError.None;
        }

        /// <summary>
        /// Lädt das Paket der neuesten Version herunter (null, wenn es keines gibt) und meldet den
        /// Fortschritt
        /// </summary>
        public ServiceError Download(out byte[] package)
        {
            package = null;
            if (!UpdateServer.Instance.IsRunning)
            {
                return ServiceError.ServerUnavailable;
            }

            byte[] data = UpdateServer.Instance.Download();
            if (data == null)
            {
                return ServiceError.None;
            }

            // In zehn Schritten, damit der Fortschritt sichtbar wird.
            package = new byte[data.Length];
            int step = Math.Max(1, (data.Length + 9) / 10);
            for (int offset = 0; offset < data.Length; offset += step)
            {
                int count = Math.Min(step, data.Length - offset);
                Array.Copy(data, offset, package, offset, count);
                OnDownloadStateChanged((offset + count) * 100 / data.Length);
            }

            return ServiceError.None;
        }

        private void OnDownloadStateChanged(int percent)
        {
            EventHandler<DownloadStateChangedEventArgs> handler = DownloadStateChanged;
            if (handler != null)
            {
                handler(this, new DownloadStateChangedEventArgs(percent));
            }
        }
    }
}
