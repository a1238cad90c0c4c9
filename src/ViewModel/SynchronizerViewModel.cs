/*
 * Presents the synchronizer service for display: a status text from resources, a text of loaded
 * versus total files, the progress, and visibilities for the progress bar, the retry button and
 * the status text. The constructor fetches the model from ServiceFactory. Model_PropertyChanged
 * re-announces the derived properties when the service reports a change of State or of a file
 * count. Synchronize and RetryCommand both start another synchronization run.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Workspace.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class SynchronizerViewModel : GenericViewModel<SynchronizerService>
    {
        public string State
        {
            get
            {
                // Each of the four known states maps to a resource text; any other value yields
                // null.
                switch (Model.State)
                {
                    case SynchronizerState.Idle:
                        return Resources.SynchronizerStateWait;

                    case SynchronizerState.Synchronizing:
                        return Resources.SynchronizerStateSynchronize;

                    case SynchronizerState.Finished:
                        return Resources.SynchronizerStateFinished;

                    case SynchronizerState.Failed:
                        return Resources.SynchronizerStateFailed;

                    default:
                        return null;
                }
            }
        }

        public string TextState
        {
            get
            {
                // FilesLoaded fills the first placeholder of the resource text and FilesToLoad the
                // second.
                return string.Format(Resources.FilesSynchronized, Model.FilesLoaded, Model.FilesToLoad);
            }
        }

        public Visibility ProgressbarVisibility
        {
            get
            {
                // The progress bar shows only while a run is in progress.
                if (Model.State == SynchronizerState.Synchronizing)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public double Progress
        {
            get
            {
                return Model.Progress;
            }
        }

        public Command RetryCommand
        {
            get;
            private set;
        }

        public Visibility RetryButtonVisibility
        {
            get
            {
                if (Model.State == SynchronizerState.Failed)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility TextVisibility
        {
            get
            {
                // The text and the retry button never show together: the failed state shows only
                // the retry button, and every other state shows only the text.
                if (Model.State == SynchronizerState.Failed)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public SynchronizerViewModel()
        {
            Model = ServiceFactory.Get<SynchronizerService>();
            RetryCommand = new Command(delegate (object p)
            {
                // Fetches the service from ServiceFactory on each retry, not through Model, and
                // calls Synchronize on it.
                ServiceFactory.Get<SynchronizerService>().Synchronize();
            });
        }

        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Model_PropertyChanged(sender, e);
            // base.Model_PropertyChanged runs first; a null argument stops here before the
            // property name is read.
            if (e == null)
            {
                return;
            }
            // A State change can flip all three visibilities, and a change of either file count
            // changes TextState. Other names are left to the base handler.
            switch (e.PropertyName)
            {
                case "State":
                    OnPropertyChanged("ProgressbarVisibility");
                    OnPropertyChanged("RetryButtonVisibility");
                    OnPropertyChanged("TextVisibility");
                    break;

                case "FilesLoaded":
                case "FilesToLoad":
                    OnPropertyChanged("TextState");
                    break;
            }
        }

        public void Synchronize()
        {
            Model.Synchronize();
        }
    }
}
