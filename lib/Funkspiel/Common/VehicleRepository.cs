using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Fahrzeugen
    /// </summary>
    public class VehicleRepository : EntityRepository<Vehicle>
    {
        /// <summary>
        /// Fügt eine neue, leere Entität (Zustand New) an und gibt sie zurück
        /// </summary>
        /// <returns>Die neue Entität</returns>
        public Vehicle AddEmpty()
        {
            var item = new Vehicle();
            Add(item);
            return item;
        }
    }
}
