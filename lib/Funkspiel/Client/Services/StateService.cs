using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Funkstatus der Fahrzeuge
    /// </summary>
    public class StateService : GenericService<State, StateRepository>
    {
        public StateService()
            : base(GenericServiceType.State)
        {
        }
    }
}
