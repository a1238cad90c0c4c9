using QUAREFEN.Stubs;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Prüft beim Lizenzserver, ob der Spielserver aktiviert ist.
    /// </summary>
    public class ActivationService : BaseService
    {
        /// <summary>
        /// <see cref="ServiceError.None"/>, wenn der Server aktiviert ist, sonst der Fehler
        /// </summary>
        public ServiceError CheckActivation()
        {
            return LicenceServer.Instance.IsActivated(Server.Id) ? ServiceError.None : ServiceError.NotActivated;
        }
    }
}
