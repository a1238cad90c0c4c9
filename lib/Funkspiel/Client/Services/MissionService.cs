using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Einsätze
    /// </summary>
    public class MissionService : GenericService<Mission, MissionRepository>
    {
        public MissionService()
            : base(GenericServiceType.Mission)
        {
        }
    }
}
