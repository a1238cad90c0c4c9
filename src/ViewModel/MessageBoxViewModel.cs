/*
 * Shared message box state bound by the main window: Show stores a MessageBox in Message, and
 * Caption, Icon and Visibility are derived from it. Only one message exists at a time, so a new
 * Show replaces the current one and the replaced message's OK callback never runs.
 */
using QUAREFEN.Workspace.ViewModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MessageBoxViewModel : ViewModelBase
    {
        private static MessageBoxViewModel _NOTUSE_Instance;
        private MessageBox _NOTUSE_Message;

        /// <summary>
        /// Created on first access and then reused for every message.
        /// </summary>
        public static MessageBoxViewModel Instance { get { return _NOTUSE_Instance ?? (_NOTUSE_Instance = new MessageBoxViewModel()); } }

        public MessageBox Message
        {
            get { return _NOTUSE_Message; }
            set
            {
                if (_NOTUSE_Message == value) return;
                _NOTUSE_Message = value;
                // Caption, Icon and Visibility are derived from Message, so they are notified
                // together with it.
                OnPropertyChanged("Message");
                OnPropertyChanged("Caption");
                OnPropertyChanged("Icon");
                OnPropertyChanged("Visibility");
            }
        }

        public string Caption
        {
            get
            {
                if (Message == null) return null;
                if (!string.IsNullOrEmpty(Message.Caption)) return Message.Caption;
                // Without a caption the text is used, cut at 25 characters: a 30-character text
                // shows its first 25 characters followed by three dots, a 24-character text is
                // shown whole.
                if (Message.Text.Length < 25) return Message.Text;
                return Message.Text.Substring(0, 25) + "...";
            }
        }

        /// <summary>
        /// Only the warning icon has an image; every other icon shows none.
        /// </summary>
        public System.Windows.Media.ImageSource Icon { get { return Message?.Icon == MessageBoxIcon.Warning ? new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/warning.png")) : null; } }

        public Visibility Visibility { get { return Message == null ? Visibility.Collapsed : Visibility.Visible; } }

        public Command OkCommand { get; private set; }

        private MessageBoxViewModel()
        {
            OkCommand = new Command(p => Ok());
        }

        private void Ok()
        {
            // The box is hidden before the callback runs, so a box shown from within the callback
            // stays.
            var message = Message;
            Message = null;
            if (message.OkCommand != null) message.OkCommand();
        }

        public static void Show(MessageBox message)
        {
            Instance.Message = message;
        }
    }
}
