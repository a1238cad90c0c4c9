using System;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Sicherung des Funkspiels
    /// </summary>
    public class Backup
    {
        public Backup(DateTime date)
        {
            Date = date;
        }

        /// <summary>
        /// Der Zeitpunkt der Sicherung
        /// </summary>
        public DateTime Date { get; private set; }
    }
}
