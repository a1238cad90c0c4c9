/*
 * Holds a repository of audio files as AudioFileViewModel items, letting callers find an entry by
 * path and pick a new file through the SynchronizerService. SelectCommand runs the upload. It then
 * either makes the resulting file the current item of the default collection view or passes it to
 * an action given as the command parameter.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using System.Windows.Data;
    using Client.Services;
    using Common;
    using Funkspiel.ViewModel;
    using Properties;
    using Repository;
    using Workspace;
    using Workspace.ViewModel;


    internal class AudioFileRepositoryViewModel : RepositoryViewModel<FileInfo, AudioFileViewModel>
    {


        #region Konstruktoren

        public AudioFileRepositoryViewModel(FileInfoRepository repository)
            : base(repository)
        {
            this.SelectCommand = new Command(SelectFile);
        }

        public override void Insert(Int32 index, Object value)
        {
            // An AudioFileViewModel is caught by the first test and kept as is. A
            // FileInfoViewModel is wrapped, and any other type throws ArgumentException.
            if(value is FileInfo || value is AudioFileViewModel)
                base.Insert(index, value);
            else if(value is FileInfoViewModel)
                base.Insert(index, new AudioFileViewModel(value as FileInfoViewModel));
            else
                throw new ArgumentException("invalid type", "value");
        }

        #endregion

        #region Eigenschaften

        private SynchronizerService SyncService { get { return ServiceFactory.Get<SynchronizerService>(); } }

        /// <summary>
        /// Looks up an entry by either its local or its remote path, skipping empty entries. A null
        /// path or no match returns AudioFileViewModel.Empty, never null.
        /// </summary>
        public AudioFileViewModel this[String path]
        {
            get
            {
                if(path != null)
                    foreach(var model in this)
                    {
                        if(model.IsEmpty)
                            continue;

                        if(model.LocalPath.Equals(path) || model.Path.Equals(path))
                            return model;
                    }

                return AudioFileViewModel.Empty;
            }
        }

        public Command SelectCommand { get; private set; }

        #endregion

        #region Methoden

        private void SelectFile(Object parameter)
        {
            var parameterAction = parameter as Action<AudioFileViewModel>;
            // Upload takes the resource title and filter and reports the outcome through
            // result.State; any state not listed below shows nothing.
            var result = SyncService.Upload(Resources.StateSelectFile, Resources.StateSelectFileFilter);
            switch(result.State)
            {
                case FileUploadState.InvalidSize:
                        // The size warning is formatted with the fixed value 1024.
                        MessageBox.Show(String.Format(Resources.InvalidFileSize, 1024), Resources.InvalidFileSizeCaption, MessageBoxIcon.Warning);
                    break;

                case FileUploadState.InvalidSpace:
                    MessageBox.Show(Resources.InvalidSpace, Resources.InvalidSpaceCaption, MessageBoxIcon.Warning);
                    break;

                case FileUploadState.Finished:
                case FileUploadState.FinishedSuccessfully:
                    if(parameterAction == null)
                    {
                        // result.File is looked up through the path indexer, so a file missing
                        // from the list selects the Empty entry.
                        CollectionViewSource.GetDefaultView(this).MoveCurrentTo(this[result.File]);
                    }
                    else
                    {
                        parameterAction(this[result.File]);
                    }
                        
                    break;
            }
        }
        #endregion

    }

}
