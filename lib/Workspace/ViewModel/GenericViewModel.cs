using System.ComponentModel;

namespace QUAREFEN.Workspace.ViewModel
{
    /// <summary>
    /// Ein ViewModel über einem Modell, dessen Eigenschaftsänderungen es verfolgt.
    /// </summary>
    /// <typeparam name="T">Der Typ des Modells</typeparam>
    public abstract class GenericViewModel<T> : WorkspaceViewModel
    {
        private T _NOTUSE_Model;

        protected GenericViewModel()
        {
        }

        protected GenericViewModel(T model)
        {
            Model = model;
        }

        /// <summary>
        /// Das Modell. Beim Setzen wird vom alten Modell ab- und beim neuen angemeldet.
        /// </summary>
        public virtual T Model
        {
            get { return _NOTUSE_Model; }
            set
            {
                if (ReferenceEquals(_NOTUSE_Model, value))
                {
                    return;
                }

                var oldModel = _NOTUSE_Model as INotifyPropertyChanged;
                if (oldModel != null)
                {
                    oldModel.PropertyChanged -= Model_PropertyChanged;
                }

                _NOTUSE_Model = value;

                var newModel = value as INotifyPropertyChanged;
                if (newModel != null)
                {
                    newModel.PropertyChanged += Model_PropertyChanged;
                }

                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Wird bei jeder Eigenschaftsänderung des Modells aufgerufen und meldet die Eigenschaft
        /// gleichen Namens des ViewModels als geändert.
        /// </summary>
        protected virtual void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
    }
}
