using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Meldet den Benutzer am Server an und hält das Ergebnis.
    /// </summary>
    public class AuthenticationService : BaseService
    {
        /// <summary>
        /// Das Ergebnis der letzten Anmeldung; null vor der ersten
        /// </summary>
        public AuthenticationResult Authentication { get; private set; }

        /// <summary>
        /// Die Zugangsdaten der letzten erfolgreichen Anmeldung; null vor ihr
        /// </summary>
        public Credentials Credentials { get; private set; }

        /// <summary>
        /// Meldet <paramref name="user"/> mit Name und verschlüsseltem Passwort an. Das Ergebnis steht
        /// danach in <see cref="Authentication"/>.
        /// </summary>
        /// <returns><see cref="ServiceError.None"/>, wenn der Server geantwortet hat</returns>
        public ServiceError Login(User user)
        {
            if (!Server.IsRunning)
            {
                return ServiceError.ConnectionFailed;
            }

            Credentials credentials;
            Authentication = Server.Login(user.Name, user.CryptedPassword, VersionHelper.GetVersion().Version, out credentials);
            if (credentials != null)
            {
                Credentials = credentials;
            }

            return ServiceError.None;
        }
    }
}
