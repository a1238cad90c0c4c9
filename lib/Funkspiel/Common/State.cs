namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Funk- oder Leitstellenstatus mit Ton, Farbe und Sonderfunktion
    /// </summary>
    public class State : EntityBase
    {
        private string _NOTUSE_Name;

        private string _NOTUSE_Description;

        private string _NOTUSE_Sound;

        private string _NOTUSE_Color;

        private SpecialFunction _NOTUSE_SpecialFunction;

        public State()
        {
            _NOTUSE_Name = string.Empty;
            _NOTUSE_Description = string.Empty;
        }

        /// <summary>
        /// Der Name, den Fahrzeuge senden (z. B. "3")
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set { SetProperty(ref _NOTUSE_Name, value); }
        }

        /// <summary>
        /// Die Beschreibung
        /// </summary>
        public string Description
        {
            get { return _NOTUSE_Description; }
            set { SetProperty(ref _NOTUSE_Description, value); }
        }

        /// <summary>
        /// Der Pfad des Tons in der Form "local:..." (leer für keinen)
        /// </summary>
        public string Sound
        {
            get { return _NOTUSE_Sound; }
            set { SetProperty(ref _NOTUSE_Sound, value); }
        }

        /// <summary>
        /// Die Farbe als Text, z. B. "#FFFF0000"; null für keine
        /// </summary>
        public string Color
        {
            get { return _NOTUSE_Color; }
            set { SetProperty(ref _NOTUSE_Color, value); }
        }

        /// <summary>
        /// Die Sonderfunktion des Status
        /// </summary>
        public SpecialFunction SpecialFunction
        {
            get { return _NOTUSE_SpecialFunction; }
            set { SetProperty(ref _NOTUSE_SpecialFunction, value); }
        }
    }
}
