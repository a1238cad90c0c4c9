using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Benutzern
    /// </summary>
    public class UserRepository : EntityRepository<User>
    {
        /// <summary>
        /// Fügt eine neue, leere Entität (Zustand New) an und gibt sie zurück
        /// </summary>
        /// <returns>Die neue Entität</returns>
        public User AddEmpty()
        {
            var item = new User();
            Add(item);
            return item;
        }
    }
}
