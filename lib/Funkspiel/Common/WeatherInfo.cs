namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Das Wetter eines Tages, wie es das Wetter-Widget zeigt
    /// </summary>
    public class WeatherInfo : EntityBase
    {
        private string _NOTUSE_Current;

        private string _NOTUSE_Humidity;

        private string _NOTUSE_Wind;

        private string _NOTUSE_Min;

        private string _NOTUSE_Max;

        private string _NOTUSE_Code;

        public WeatherInfo()
        {
            _NOTUSE_Current = string.Empty;
            _NOTUSE_Humidity = string.Empty;
            _NOTUSE_Wind = string.Empty;
            _NOTUSE_Min = string.Empty;
            _NOTUSE_Max = string.Empty;
            _NOTUSE_Code = string.Empty;
        }

        /// <summary>
        /// Die aktuelle Temperatur
        /// </summary>
        public string Current
        {
            get { return _NOTUSE_Current; }
            set { SetProperty(ref _NOTUSE_Current, value); }
        }

        /// <summary>
        /// Die Luftfeuchtigkeit
        /// </summary>
        public string Humidity
        {
            get { return _NOTUSE_Humidity; }
            set { SetProperty(ref _NOTUSE_Humidity, value); }
        }

        /// <summary>
        /// Der Wind
        /// </summary>
        public string Wind
        {
            get { return _NOTUSE_Wind; }
            set { SetProperty(ref _NOTUSE_Wind, value); }
        }

        /// <summary>
        /// Die tiefste Temperatur
        /// </summary>
        public string Min
        {
            get { return _NOTUSE_Min; }
            set { SetProperty(ref _NOTUSE_Min, value); }
        }

        /// <summary>
        /// Die höchste Temperatur
        /// </summary>
        public string Max
        {
            get { return _NOTUSE_Max; }
            set { SetProperty(ref _NOTUSE_Max, value); }
        }

        /// <summary>
        /// Der Wettercode: ein Zeichen je Anzeigefeld (bis zu neun)
        /// </summary>
        public string Code
        {
            get { return _NOTUSE_Code; }
            set { SetProperty(ref _NOTUSE_Code, value); }
        }
    }
}
