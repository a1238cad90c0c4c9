using System;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Die Antwort des Servers auf eine Anmeldung
    /// </summary>
    public class AuthenticationResult
    {
        public AuthenticationResult(AuthenticationResultType type, User user, DateTime bannedTime, string packageInfo)
        {
            Type = type;
            User = user;
            BannedTime = bannedTime;
            PackageInfo = packageInfo;
        }

        /// <summary>
        /// Das Ergebnis der Anmeldung
        /// </summary>
        public AuthenticationResultType Type { get; private set; }

        /// <summary>
        /// Der angemeldete Benutzer mit seinen Rechten (nur bei <see cref="AuthenticationResultType.LoggedIn"/>)
        /// </summary>
        public User User { get; private set; }

        /// <summary>
        /// Bis wann der Benutzer gesperrt ist (nur bei <see cref="AuthenticationResultType.Banned"/>)
        /// </summary>
        public DateTime BannedTime { get; private set; }

        /// <summary>
        /// Der Name des gebuchten Pakets; leer, wenn keines gebucht ist
        /// </summary>
        public string PackageInfo { get; private set; }
    }
}
