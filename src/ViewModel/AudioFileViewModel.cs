/*
 * Wraps a file view model with a PlayCommand that plays the file's audio through a WPF
 * MediaPlayer. Play moves itself onto the UI dispatcher when needed. It then stops and discards
 * any player left from the previous call, checks that the file exists on disk, and opens and
 * starts a fresh player. Dispose closes a player that is still held.
 */
using System.Diagnostics;
using System.Windows.Media;

using QUAREFEN.Funkspiel.Common;

using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    [DebuggerDisplay("AudioFileViewModel: {Name}")]
    internal class AudioFileViewModel : FileInfoViewModel
    {
        #region Properties

        #region PlayCommand

        public Command PlayCommand { get; private set; }

        #endregion PlayCommand

        /// <summary>
        /// Returns a new instance on each read, so two reads never give the same object.
        /// </summary>
        public static AudioFileViewModel Empty
        {
            get { return new AudioFileViewModel(); }
        }

        #endregion Properties

        #region Constructor

        public AudioFileViewModel()
        {
            PlayCommand = new Command((p) => Play());
        }

        /// <summary>
        /// Chains to the parameterless constructor first so PlayCommand exists, then takes over the
        /// model of the given file view model.
        /// </summary>
        public AudioFileViewModel(FileInfoViewModel fileInfoViewModel)
            : this()
        {
            Model = fileInfoViewModel.Model;
        }

        #endregion Constructor

        #region MediaPlayer

        private MediaPlayer player = null;

        public void Play()
        {
            // When called off the UI thread, Play runs itself again on the dispatcher and returns,
            // so the MediaPlayer is always created and used on the UI thread.
            if (GlobalDispatcher.InvokeRequired)
            {
                GlobalDispatcher.Invoke(new System.Action(Play));
                return;
            }

            // A sound still playing is stopped and its player dropped, even if the checks below
            // then return without playing anything.
            if (player != null)
            {
                Stop();
            }

            if (string.IsNullOrEmpty(LocalPath))
            {
                return;
            }

            string filePath = Common.FileInfo.ConvertToDisk(LocalPath);
            if (!System.IO.File.Exists(filePath))
            {
                return;
            }

            if (player == null)
            {
                player = new MediaPlayer();
            }

            // The Uri is built as absolute, so a relative path from ConvertToDisk would make the
            // constructor throw.
            player.Open(new System.Uri(filePath, System.UriKind.Absolute));
            player.Play();
        }

        private void Stop()
        {
            if (player != null)
            {
                player.Stop();
                player.Close();
                player = null;
            }
        }

        #endregion MediaPlayer

        protected override void Dispose(bool disposing)
        {
            // release Resources
            if (disposing && player != null)
            {
                player.Close();
            }
        }
    }
}
