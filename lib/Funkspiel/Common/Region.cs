using System.Windows.Media;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Region der Unwetterkarte: ein Vieleck mit Namen und Warnstufe. Ihre Id bleibt negativ,
    /// bis sie in eine Karte eingefügt wird.
    /// </summary>
    public class Region : EntityBase
    {
        private string _NOTUSE_Name;

        private WarningState _NOTUSE_State;

        public Region(string name)
        {
            Id = -1;
            _NOTUSE_Name = name;
            _NOTUSE_State = new WarningState(0);
            Points = new PointCollection();
        }

        /// <summary>
        /// Der Name
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set { SetProperty(ref _NOTUSE_Name, value); }
        }

        /// <summary>
        /// Die Eckpunkte des Vielecks
        /// </summary>
        public PointCollection Points { get; private set; }

        /// <summary>
        /// Die Warnstufe
        /// </summary>
        public WarningState State
        {
            get { return _NOTUSE_State; }
            set { SetProperty(ref _NOTUSE_State, value); }
        }
    }
}
