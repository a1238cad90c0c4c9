namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Stichwort für Einsätze
    /// </summary>
    public class Keyword : EntityBase
    {
        private string _NOTUSE_Value;

        private string _NOTUSE_Info;

        public Keyword()
        {
            _NOTUSE_Value = string.Empty;
            _NOTUSE_Info = string.Empty;
        }

        /// <summary>
        /// Das Stichwort
        /// </summary>
        public string Value
        {
            get { return _NOTUSE_Value; }
            set { SetProperty(ref _NOTUSE_Value, value); }
        }

        /// <summary>
        /// Ergänzende Information zum Stichwort
        /// </summary>
        public string Info
        {
            get { return _NOTUSE_Info; }
            set { SetProperty(ref _NOTUSE_Info, value); }
        }
    }
}
