using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Liste der Leitstellenstatus
    /// </summary>
    public class LstStateRepository : EntityRepository<State>
    {
        /// <summary>
        /// Fügt eine neue, leere Entität (Zustand New) an und gibt sie zurück
        /// </summary>
        /// <returns>Die neue Entität</returns>
        public State AddEmpty()
        {
            var item = new State();
            Add(item);
            return item;
        }
    }
}
