/*
 * Keeps every incoming text message in a list, with a cursor into it, and exposes the message at
 * the cursor as Message for display. The constructor starts a background task that subscribes to
 * MessageService and looks up a sound in the cached audio files by a configuration key. Each new
 * message is appended, moves the cursor to it and plays the sound. MessageUp and MessageDown move
 * the cursor one step within the list's bounds. Disposing unsubscribes from new messages and
 * disposes the sound.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class DMEViewModel : WorkspaceViewModel, ICloseableView, IDisposable
    {
        private int index;
        private string _NOTUSE_Message;
        public List<string> MessageList { get; private set; }

        public string Message
        {
            get => _NOTUSE_Message;
            set
            {
                // Returning early on equal text avoids raising PropertyChanged when stepping onto
                // a message identical to the current one.
                if (_NOTUSE_Message == value) return;
                _NOTUSE_Message = value;
                OnPropertyChanged();
            }
        }

        public ConfigurationService Service { get { return ServiceFactory.Get<ConfigurationService>(); } }
        public AudioFileViewModel Sound { get; private set; }

        public DMEViewModel()
        {
            DisplayName = "Melder - brariZo";
            MessageList = new List<string>();
            // Initialize runs off the constructor thread, so the subscription and Sound may not
            // exist yet when the constructor returns.
            Task.Factory.StartNew(Initialize);
        }

        private void Initialize()
        {
            var s = ServiceFactory.Get<MessageService>();
            s.Register();
            s.NewMessage += MessageService_NewMessage;
            var repository = GlobalRepositoryCache.AudioFilesViewModel;
            var fn = Service.Get(ConfigurationKey.DME_SND);
            Sound = repository[fn];
        }

        internal void MessageUp()
        {
            index++;
            // Clamps to the last entry: with three messages, index 2 becomes 3 and is set back to
            // 2. On an empty list it becomes -1, and the count check below stops the lookup.
            if (index >= MessageList.Count) index = MessageList.Count - 1;
            if (MessageList.Count == 0) return;
            Message = MessageList[index];
        }

        internal void MessageDown()
        {
            index--;
            // Clamps at the first entry, so repeated presses at index 0 stay at 0.
            if (index < 0) index = 0;
            if (MessageList.Count == 0) return;
            Message = MessageList[index];
        }

        private void MessageService_NewMessage(object sender, EventArgs<string> e)
        {
            MessageList.Add(e.Value);
            // Points the cursor at the newest entry so that MessageDown steps back from it.
            index = MessageList.Count - 1;
            Message = e.Value;

            // Sound is null until the background Initialize has looked it up.
            Sound?.Play();
        }

        public void WaitForClose()
        {
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Sound stays null until Initialize assigns it, hence the null-conditional call. Later
            // messages no longer reach this view model.
            if (disposing)
            {
                ServiceFactory.Get<MessageService>().NewMessage -= MessageService_NewMessage;
                Sound?.Dispose();
            }
        }
    }
}
