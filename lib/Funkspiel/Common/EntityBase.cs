using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Basis aller Entitäten: Id, Änderungsstand und Änderungsmeldungen. Jede Änderung einer
    /// Eigenschaft macht die Entität schmutzig (<see cref="IsDirty"/>), eine unveränderte wird
    /// <see cref="QUAREFEN.Repository.ChangeState.Edited"/>, und die Änderung wird unter dem Namen der
    /// Eigenschaft gemeldet.
    /// </summary>
    public abstract class EntityBase : INotifyPropertyChanged
    {
        private int _NOTUSE_Id;

        private bool _NOTUSE_IsDirty;

        private ChangeState _NOTUSE_ChangeState;

        /// <summary>
        /// Eine neue Entität hat den Zustand <see cref="QUAREFEN.Repository.ChangeState.New"/>.
        /// </summary>
        protected EntityBase()
        {
            _NOTUSE_ChangeState = ChangeState.New;
        }

        /// <summary>
        /// Wird bei jeder Änderung einer Eigenschaft ausgelöst, mit dem Namen der Eigenschaft
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Die Id der Entität
        /// </summary>
        public int Id
        {
            get { return _NOTUSE_Id; }
            set { SetProperty(ref _NOTUSE_Id, value); }
        }

        /// <summary>
        /// True, sobald sich die Entität seit dem letzten Speichern oder Laden geändert hat.
        /// Der Dienst setzt ihn nach dem Speichern zurück.
        /// </summary>
        public bool IsDirty
        {
            get { return _NOTUSE_IsDirty; }
            set
            {
                if (_NOTUSE_IsDirty == value)
                {
                    return;
                }

                _NOTUSE_IsDirty = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Der Bearbeitungszustand: New für neue, Edited nach einer Änderung einer unveränderten,
        /// Unchanged nach dem Laden oder Speichern.
        /// </summary>
        public ChangeState ChangeState
        {
            get { return _NOTUSE_ChangeState; }
            set
            {
                if (_NOTUSE_ChangeState == value)
                {
                    return;
                }

                _NOTUSE_ChangeState = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setzt ein Feld und meldet die Änderung, wenn sich der Wert unterscheidet.
        /// </summary>
        /// <returns>True, wenn sich der Wert geändert hat</returns>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Macht die Entität schmutzig, eine unveränderte Edited, und meldet die Eigenschaft.
        /// </summary>
        /// <param name="propertyName">Der Name der geänderten Eigenschaft</param>
        protected void OnChanged(string propertyName)
        {
            IsDirty = true;
            if (ChangeState == ChangeState.Unchanged)
            {
                ChangeState = ChangeState.Edited;
            }

            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Meldet eine Änderung ohne den Änderungsstand zu berühren
        /// </summary>
        /// <param name="propertyName">Der Name der Eigenschaft</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
