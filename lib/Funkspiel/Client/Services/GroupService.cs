using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Schleifen (Alarmierungsgruppen)
    /// </summary>
    public class GroupService : GenericService<Group, GroupRepository>
    {
        public GroupService()
            : base(GenericServiceType.Group)
        {
        }
    }
}
