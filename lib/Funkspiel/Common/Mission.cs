namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Einsatz mit seinen Angaben, den alarmierten Benutzern und Schleifen
    /// </summary>
    public class Mission : EntityBase
    {
        private int _NOTUSE_Number;

        private string _NOTUSE_Dispo;

        private string _NOTUSE_Caller;

        private string _NOTUSE_Street;

        private string _NOTUSE_City;

        private string _NOTUSE_Object;

        private Keyword _NOTUSE_Keyword;

        private string _NOTUSE_Other;

        private int _NOTUSE_Injured;

        private bool _NOTUSE_DangerToLife;

        private bool _NOTUSE_SpecialSignal;

        private int _NOTUSE_AlertCount;

        public Mission()
        {
            _NOTUSE_Dispo = string.Empty;
            _NOTUSE_Caller = string.Empty;
            _NOTUSE_Street = string.Empty;
            _NOTUSE_City = string.Empty;
            _NOTUSE_Object = string.Empty;
            _NOTUSE_Other = string.Empty;
            Users = new UserRepository();
            Users.CollectionChanged += (sender, e) => OnChanged(nameof(Users));
            Groups = new GroupRepository();
            Groups.CollectionChanged += (sender, e) => OnChanged(nameof(Groups));
        }

        /// <summary>
        /// Die Einsatznummer
        /// </summary>
        public int Number
        {
            get { return _NOTUSE_Number; }
            set { SetProperty(ref _NOTUSE_Number, value); }
        }

        /// <summary>
        /// Der Disponent, der den Einsatz angelegt hat
        /// </summary>
        public string Dispo
        {
            get { return _NOTUSE_Dispo; }
            set { SetProperty(ref _NOTUSE_Dispo, value); }
        }

        /// <summary>
        /// Der Anrufer
        /// </summary>
        public string Caller
        {
            get { return _NOTUSE_Caller; }
            set { SetProperty(ref _NOTUSE_Caller, value); }
        }

        /// <summary>
        /// Die Straße des Einsatzortes
        /// </summary>
        public string Street
        {
            get { return _NOTUSE_Street; }
            set { SetProperty(ref _NOTUSE_Street, value); }
        }

        /// <summary>
        /// Der Ort des Einsatzes
        /// </summary>
        public string City
        {
            get { return _NOTUSE_City; }
            set { SetProperty(ref _NOTUSE_City, value); }
        }

        /// <summary>
        /// Das Objekt am Einsatzort
        /// </summary>
        public string Object
        {
            get { return _NOTUSE_Object; }
            set { SetProperty(ref _NOTUSE_Object, value); }
        }

        /// <summary>
        /// Das Stichwort
        /// </summary>
        public Keyword Keyword
        {
            get { return _NOTUSE_Keyword; }
            set { SetProperty(ref _NOTUSE_Keyword, value); }
        }

        /// <summary>
        /// Sonstige Angaben
        /// </summary>
        public string Other
        {
            get { return _NOTUSE_Other; }
            set { SetProperty(ref _NOTUSE_Other, value); }
        }

        /// <summary>
        /// Die Zahl der Verletzten
        /// </summary>
        public int Injured
        {
            get { return _NOTUSE_Injured; }
            set { SetProperty(ref _NOTUSE_Injured, value); }
        }

        /// <summary>
        /// True bei Lebensgefahr
        /// </summary>
        public bool DangerToLife
        {
            get { return _NOTUSE_DangerToLife; }
            set { SetProperty(ref _NOTUSE_DangerToLife, value); }
        }

        /// <summary>
        /// True bei Anfahrt mit Sondersignal
        /// </summary>
        public bool SpecialSignal
        {
            get { return _NOTUSE_SpecialSignal; }
            set { SetProperty(ref _NOTUSE_SpecialSignal, value); }
        }

        /// <summary>
        /// Wie oft der Einsatz schon alarmiert wurde
        /// </summary>
        public int AlertCount
        {
            get { return _NOTUSE_AlertCount; }
            set { SetProperty(ref _NOTUSE_AlertCount, value); }
        }

        /// <summary>
        /// Die alarmierten Benutzer; jede Änderung macht den Einsatz schmutzig
        /// </summary>
        public UserRepository Users { get; private set; }

        /// <summary>
        /// Die alarmierten Schleifen; jede Änderung macht den Einsatz schmutzig
        /// </summary>
        public GroupRepository Groups { get; private set; }
    }
}
