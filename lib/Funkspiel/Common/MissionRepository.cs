using System;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Einsätzen
    /// </summary>
    public class MissionRepository : EntityRepository<Mission>
    {
        /// <summary>
        /// Fügt einen neuen, leeren Einsatz (Zustand New) an: mit der nächsten Einsatznummer und
        /// dem Benutzer als Disponenten.
        /// </summary>
        /// <param name="userName">Der Name des Benutzers, der den Einsatz anlegt</param>
        /// <returns>Der neue Einsatz</returns>
        public Mission AddEmpty(string userName)
        {
            var number = 0;
            foreach (var item in this)
            {
                number = Math.Max(number, item.Number);
            }

            var mission = new Mission();
            mission.Number = number + 1;
            mission.Dispo = userName;
            Add(mission);
            return mission;
        }
    }
}
