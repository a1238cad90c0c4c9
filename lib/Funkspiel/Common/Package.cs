namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Paket (Lizenzumfang) des Funkspiels, wie es die Paketliste zeigt
    /// </summary>
    public class Package
    {
        /// <summary>
        /// Welche Aktualisierungen ein Paket erhält
        /// </summary>
        public enum UpdateTypes
        {
            None = 0,
            Major,
        }

        public Package(string name, int maxUsers, string contact, int backups, bool isWeatherEnabled, bool isRespirationEnabled, bool isDME2Enabled, UpdateTypes updates, bool isSaveMissionsEnabled, bool isMapEnabled, bool isHardwareEnabled)
        {
            Name = name;
            MaxUsers = maxUsers;
            Contact = contact;
            Backups = backups;
            IsWeatherEnabled = isWeatherEnabled;
            IsRespirationEnabled = isRespirationEnabled;
            IsDME2Enabled = isDME2Enabled;
            Updates = updates;
            IsSaveMissionsEnabled = isSaveMissionsEnabled;
            IsMapEnabled = isMapEnabled;
            IsHardwareEnabled = isHardwareEnabled;
        }

        /// <summary>
        /// Der Name des Pakets
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Die Zahl der Benutzer
        /// </summary>
        public int MaxUsers { get; private set; }

        /// <summary>
        /// Die Kontaktadresse
        /// </summary>
        public string Contact { get; private set; }

        /// <summary>
        /// Die Zahl der Sicherungen
        /// </summary>
        public int Backups { get; private set; }

        /// <summary>
        /// Mit Wetter
        /// </summary>
        public bool IsWeatherEnabled { get; private set; }

        /// <summary>
        /// Mit Atemschutzüberwachung
        /// </summary>
        public bool IsRespirationEnabled { get; private set; }

        /// <summary>
        /// Mit dem Melder DME 2
        /// </summary>
        public bool IsDME2Enabled { get; private set; }

        /// <summary>
        /// Die Aktualisierungen
        /// </summary>
        public UpdateTypes Updates { get; private set; }

        /// <summary>
        /// Einsätze speichern
        /// </summary>
        public bool IsSaveMissionsEnabled { get; private set; }

        /// <summary>
        /// Mit Karten
        /// </summary>
        public bool IsMapEnabled { get; private set; }

        /// <summary>
        /// Mit Hardware
        /// </summary>
        public bool IsHardwareEnabled { get; private set; }

        /// <summary>
        /// True für das Paket des angemeldeten Funkspiels
        /// </summary>
        public bool IsActive { get; set; }
    }
}
