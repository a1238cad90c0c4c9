using System;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Fehlerantwort eines TeamSpeak-Servers
    /// </summary>
    public class TeamspeakException : Exception
    {
        public TeamspeakException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Der Server hat die Anmeldung abgelehnt: Benutzer oder Passwort falsch
    /// </summary>
    public class TeamspeakInvalidUserException : TeamspeakException
    {
        public TeamspeakInvalidUserException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Der Server hat die Verbindung gesperrt
    /// </summary>
    public class TeamspeakBannedException : TeamspeakException
    {
        public TeamspeakBannedException(string message, int seconds)
            : base(message)
        {
            Seconds = seconds;
        }

        /// <summary>
        /// Die Sekunden, bis ein neuer Versuch möglich ist
        /// </summary>
        public int Seconds { get; private set; }
    }

    /// <summary>
    /// Dem angemeldeten Benutzer fehlt die Berechtigung für einen Befehl
    /// </summary>
    public class TeamspeakInsufficientPermissionException : TeamspeakException
    {
        public TeamspeakInsufficientPermissionException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Der Server (Port) ist unbekannt oder läuft nicht, oder am Abfrageport antwortet kein TeamSpeak-Server
    /// </summary>
    public class TeamspeakInvalidServerException : TeamspeakException
    {
        public TeamspeakInvalidServerException(string message)
            : base(message)
        {
        }
    }
}
