using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Schleifen
    /// </summary>
    public class GroupRepository : EntityRepository<Group>
    {
        /// <summary>
        /// Fügt eine neue, leere Entität (Zustand New) an und gibt sie zurück
        /// </summary>
        /// <returns>Die neue Entität</returns>
        public Group AddEmpty()
        {
            var item = new Group();
            Add(item);
            return item;
        }
    }
}
