using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Benutzer
    /// </summary>
    public class UserService : GenericService<User, UserRepository>
    {
        public UserService()
            : base(GenericServiceType.User)
        {
        }
    }
}
