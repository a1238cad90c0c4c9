namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Fahrzeug mit seinem gesendeten Status, dem Status der Leitstelle und seiner Besatzung
    /// </summary>
    public class Vehicle : EntityBase
    {
        private string _NOTUSE_Name;

        private string _NOTUSE_State;

        private string _NOTUSE_LeitstellenState;

        private int _NOTUSE_UserId;

        public Vehicle()
        {
            _NOTUSE_Name = string.Empty;
            _NOTUSE_State = string.Empty;
            _NOTUSE_LeitstellenState = string.Empty;
            _NOTUSE_UserId = -1;
        }

        /// <summary>
        /// Der Name (Funkrufname)
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set { SetProperty(ref _NOTUSE_Name, value); }
        }

        /// <summary>
        /// Der vom Fahrzeug gesendete Status
        /// </summary>
        public string State
        {
            get { return _NOTUSE_State; }
            set { SetProperty(ref _NOTUSE_State, value); }
        }

        /// <summary>
        /// Der Status, mit dem die Leitstelle geantwortet hat
        /// </summary>
        public string LeitstellenState
        {
            get { return _NOTUSE_LeitstellenState; }
            set { SetProperty(ref _NOTUSE_LeitstellenState, value); }
        }

        /// <summary>
        /// Die Id des Benutzers, der das Fahrzeug besetzt; -1 für keinen
        /// </summary>
        public int UserId
        {
            get { return _NOTUSE_UserId; }
            set { SetProperty(ref _NOTUSE_UserId, value); }
        }
    }
}
