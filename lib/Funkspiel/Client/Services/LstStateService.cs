using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Status der Leitstelle
    /// </summary>
    public class LstStateService : GenericService<State, LstStateRepository>
    {
        public LstStateService()
            : base(GenericServiceType.LstState)
        {
        }
    }
}
