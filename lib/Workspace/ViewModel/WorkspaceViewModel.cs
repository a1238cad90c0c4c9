using System;

namespace QUAREFEN.Workspace.ViewModel
{
    /// <summary>
    /// Ein Arbeitsbereich mit Anzeigenamen, der sein Schließen anfordern kann.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        private string _NOTUSE_DisplayName;

        /// <summary>
        /// Der angezeigte Name
        /// </summary>
        public string DisplayName
        {
            get { return _NOTUSE_DisplayName; }
            set
            {
                if (_NOTUSE_DisplayName == value)
                {
                    return;
                }

                _NOTUSE_DisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Wird ausgelöst, wenn der Arbeitsbereich geschlossen werden soll.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Fordert das Schließen an.
        /// </summary>
        protected void OnRequestClose()
        {
            var handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fordert das Schließen an; passt als Handler für das RequestClose eines anderen Arbeitsbereichs.
        /// </summary>
        protected void OnRequestClose(object sender, EventArgs e)
        {
            OnRequestClose();
        }
    }
}
