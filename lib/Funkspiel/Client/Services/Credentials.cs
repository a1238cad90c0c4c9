using System;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Die Zugangsdaten einer erfolgreichen Anmeldung
    /// </summary>
    public class Credentials
    {
        public Credentials(User user, Guid id)
        {
            User = user;
            Id = id;
        }

        /// <summary>
        /// Der angemeldete Benutzer
        /// </summary>
        public User User { get; private set; }

        /// <summary>
        /// Die Kennung der Anmeldung, vom Server vergeben
        /// </summary>
        public Guid Id { get; private set; }
    }
}
