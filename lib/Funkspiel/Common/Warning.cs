namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Unwetterwarnung für eine Region der Unwetterkarte
    /// </summary>
    public class Warning : EntityBase
    {
        private string _NOTUSE_Title;

        private string _NOTUSE_Text;

        private string _NOTUSE_Publisher;

        private WarningState _NOTUSE_State;

        private int _NOTUSE_Region;

        public Warning()
        {
            _NOTUSE_Title = string.Empty;
            _NOTUSE_Text = string.Empty;
            _NOTUSE_Publisher = string.Empty;
            _NOTUSE_State = new WarningState(0);
        }

        /// <summary>
        /// Eine neue Warnung für die Region mit der Id <paramref name="region"/>
        /// </summary>
        public Warning(int region)
            : this()
        {
            _NOTUSE_Region = region;
        }

        /// <summary>
        /// Der Titel
        /// </summary>
        public string Title
        {
            get { return _NOTUSE_Title; }
            set { SetProperty(ref _NOTUSE_Title, value); }
        }

        /// <summary>
        /// Der Text
        /// </summary>
        public string Text
        {
            get { return _NOTUSE_Text; }
            set { SetProperty(ref _NOTUSE_Text, value); }
        }

        /// <summary>
        /// Der Herausgeber
        /// </summary>
        public string Publisher
        {
            get { return _NOTUSE_Publisher; }
            set { SetProperty(ref _NOTUSE_Publisher, value); }
        }

        /// <summary>
        /// Die Warnstufe
        /// </summary>
        public WarningState State
        {
            get { return _NOTUSE_State; }
            set { SetProperty(ref _NOTUSE_State, value); }
        }

        /// <summary>
        /// Die Id der Region, für die die Warnung gilt
        /// </summary>
        public int Region
        {
            get { return _NOTUSE_Region; }
            set { SetProperty(ref _NOTUSE_Region, value); }
        }
    }
}
