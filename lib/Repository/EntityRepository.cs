using System.Collections.ObjectModel;
using System.ComponentModel;

namespace QUAREFEN.Repository
{
    /// <summary>
    /// Eine Liste von Entitäten, die meldet, während sie geladen wird.
    /// </summary>
    /// <typeparam name="T">Der Typ der Entität</typeparam>
    public class EntityRepository<T> : ObservableCollection<T>, IRepository
    {
        private bool _NOTUSE_IsLoading;

        /// <summary>
        /// True, solange die Liste vom Server geladen wird
        /// </summary>
        public bool IsLoading
        {
            get { return _NOTUSE_IsLoading; }
            set
            {
                if (_NOTUSE_IsLoading == value)
                {
                    return;
                }

                _NOTUSE_IsLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsLoading"));
            }
        }
    }
}
