using System;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Alarmiert Melder und sendet Meldungen an den TeamSpeak-Server; empfängt die Alarme für den
    /// Melder dieses Clients.
    /// </summary>
    public class MessageService : BaseService
    {
        /// <summary>
        /// Ein Alarmtext für den Melder dieses Clients
        /// </summary>
        public event EventHandler<EventArgs<string>> NewMessage;

        /// <summary>
        /// Meldet den Melder dieses Clients für den angemeldeten Benutzer am Server an
        /// </summary>
        public void Register()
        {
            User user = ServiceFactory.Get<AuthenticationService>().Authentication.User;
            Server.RegisterPager(this, user.Id, OnNewMessage);
        }

        /// <summary>
        /// Alarmiert die Melder der Benutzer des Einsatzes und seiner Schleifen
        /// </summary>
        public void Alert(Mission mission)
        {
            Server.Alert(mission);
        }

        /// <summary>
        /// Sendet eine Meldung an den TeamSpeak-Server
        /// </summary>
        public void AlertTeamSpeak(string text, TeamspeakAlertMode mode)
        {
            Server.AlertTeamSpeak(text, null, mode);
        }

        /// <summary>
        /// Sendet die Lagemeldung zum Einsatz <paramref name="number"/> an den TeamSpeak-Server
        /// </summary>
        public void AlertTeamSpeak(string text, string number, TeamspeakAlertMode mode)
        {
            Server.AlertTeamSpeak(text, number, mode);
        }

        private void OnNewMessage(string message)
        {
            EventHandler<EventArgs<string>> handler = NewMessage;
            if (handler != null)
            {
                handler(this, new EventArgs<string>(message));
            }
        }
    }
}
