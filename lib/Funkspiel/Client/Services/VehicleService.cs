using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Fahrzeuge
    /// </summary>
    public class VehicleService : GenericService<Vehicle, VehicleRepository>
    {
        public VehicleService()
            : base(GenericServiceType.Vehicle)
        {
        }
    }
}
