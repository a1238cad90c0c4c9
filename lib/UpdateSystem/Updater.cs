using System;
using System.IO;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.UpdateSystem
{
    /// <summary>
    /// Sucht beim Update-Server nach einer neueren Version des Programms, lädt sie herunter und
    /// legt sie zum Einspielen ab; danach muss das Programm beendet werden.
    /// </summary>
    public class Updater
    {
        /// <summary>
        /// Die Schritte und Fehler eines Updates
        /// </summary>
        public enum State
        {
            Searching = 0,
            Downloading,
            Update,
            Finished,
            ConfigInvalid,
            ConnectionFailed,
            NoFileToUpload,
            ServerUnavailable,
        }

        private readonly UpdateService service;
        private readonly VersionInfo version;

        public Updater(UpdateService service, VersionInfo version)
        {
            this.service = service;
            this.version = version;
        }

        /// <summary>
        /// Meldet jeden neuen Zustand
        /// </summary>
        public event EventHandler<UpdateStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Meldet, dass das Programm für das Update beendet werden muss
        /// </summary>
        public event EventHandler Shutdown;

        /// <summary>
        /// Nimmt die Fehler des Updates entgegen
        /// </summary>
        public ErrorReportService Logger { get; set; }

        /// <summary>
        /// Der Ordner, in den ein heruntergeladenes Update gelegt wird
        /// </summary>
        public static string UpdateFolder
        {
            get { return Path.Combine(ConfigurationBase.ApplicationData, "Update"); }
        }

        /// <summary>
        /// Führt die Suche (und gegebenenfalls das Update) aus und meldet dabei die Zustände
        /// </summary>
        public void StartUpdate()
        {
            OnStateChanged(State.Searching, "Suche nach Updates...", 0);

            if (version == null || version.Version == null)
            {
                Fail(State.ConfigInvalid, "Die Programmversion ist unbekannt.", null);
                return;
            }

            Version newest;
            ServiceError error = service.GetNewestVersion(out newest);
            if (error != ServiceError.None)
            {
                Fail(error, null);
                return;
            }

            if (newest == null || newest <= version.Version)
            {
                OnStateChanged(State.Finished, string.Empty, 100);
                return;
            }

            OnStateChanged(State.Downloading, "Update " + newest + " wird heruntergeladen...", 0);

            byte[] package;
            error = service.Download(out package);
            if (error != ServiceError.None)
            {
                Fail(error, null);
                return;
            }

            if (package == null)
            {
                Fail(State.NoFileToUpload, "Zum Update " + newest + " gibt es keine Datei.", null);
                return;
            }

            OnStateChanged(State.Update, "Update " + newest + " wird entpackt...", 100);

            try
            {
                Directory.CreateDirectory(UpdateFolder);
                File.WriteAllBytes(Path.Combine(UpdateFolder, "brariZo-" + newest + ".zip"), package);
            }
            catch (Exception exception)
            {
                Fail(State.ConfigInvalid, "Das Update konnte nicht abgelegt werden.", exception);
                return;
            }

            EventHandler handler = Shutdown;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void Fail(ServiceError error, Exception exception)
        {
            if (error == ServiceError.ServerUnavailable)
            {
                Fail(State.ServerUnavailable, "Der Update-Server ist nicht erreichbar.", exception);
            }
            else
            {
                Fail(State.ConnectionFailed, "Keine Verbindung zum Update-Server.", exception);
            }
        }

        private void Fail(State state, string message, Exception exception)
        {
            if (Logger != null)
            {
                Logger.Report(message, exception);
            }

            OnStateChanged(state, message, 0);
        }

        private void OnStateChanged(State state, string message, int percent)
        {
            EventHandler<UpdateStateChangedEventArgs> handler = StateChanged;
            if (handler != null)
            {
                handler(this, new UpdateStateChangedEventArgs(state, message, percent));
            }
        }
    }
}
