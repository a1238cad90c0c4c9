using System.Timers;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.Model
{
    /// <summary>
    /// Repräsentiert die QuickInfo-Klasse
    /// </summary>
    class QuickInfo
    {
        /// <summary>
        /// Gibt die Header-Nachricht an
        /// </summary>
        public string Header { get; private set; }

        /// <summary>
        /// Gibt die Nachricht an
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Die Aktion die did Nachricht verarbeitet
        /// </summary>
        public Command Command { get; set; }

        /// <summary>
        /// Das Command zum schließen der Info
        /// </summary>
        public Command CloseCommand { get; set; }

        /// <summary>
        /// Die Uhr zum ausblenden der Meldung
        /// </summary>
        private Timer _closeTimer;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="QuickInfo"/>.
        /// </summary>
        /// <param name="header">Gibt die Nachricht an</param>
        /// <param name="message">Gibt die Nachricht an</param>
        public QuickInfo(string header, string message)
        {
            this.Header = header;
            this.Message = message;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="QuickInfo"/>.
        /// </summary>
        /// <param name="header">Gibt die Nachricht an</param>
        /// <param name="message">Gibt die Nachricht an</param>
        /// <param name="command">Die Aktion die did Nachricht verarbeitet</param>
        public QuickInfo(string header, string message, Command command)
            : this(header, message)
        {
            this.Command = command;
        }

        /// <summary>
        /// Startet die Uhr
        /// </summary>
        public void StartCloseTimer()
        {
            // Without a CloseCommand there is nothing to run when the time is up, so no timer is
            // started.
            if (null == CloseCommand)
            {
                return;
            }

            // Closes after 5000 ms, which is five seconds. Elapsed is raised on a thread-pool
            // thread, not on the UI thread.
            _closeTimer = new Timer(5000);
            _closeTimer.Elapsed += (new ElapsedEventHandler(_closeTimer_Elapsed));
            _closeTimer.Start();
        }

        private void _closeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first because a System.Timers.Timer repeats by default. Stopping it here
            // makes the close a single shot.
            _closeTimer.Stop();

            // Checked again because CloseCommand can be set to null in the meantime.
            if (null != CloseCommand)
            {
                CloseCommand.Execute(null);
            }
        }
    }
}
