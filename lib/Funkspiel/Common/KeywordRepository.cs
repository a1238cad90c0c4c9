using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Stichwörtern
    /// </summary>
    public class KeywordRepository : EntityRepository<Keyword>
    {
        /// <summary>
        /// Fügt eine neue, leere Entität (Zustand New) an und gibt sie zurück
        /// </summary>
        /// <returns>Die neue Entität</returns>
        public Keyword AddEmpty()
        {
            var item = new Keyword();
            Add(item);
            return item;
        }
    }
}
