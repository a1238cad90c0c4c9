/*
 * Pairs a sub-view workspace with its ribbon toggle button. Until Initialize creates the button,
 * Caption and Key are kept in fields; afterwards they are read from and written to the button's
 * Label and Tag. Initialize binds the button's IsChecked to this object's IsChecked, so setting
 * IsChecked here checks or unchecks the button.
 */
using QUAREFEN.Workspace.ViewModel;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class RibbonView : WorkspaceViewModel
    {
        private bool _NOTUSE_IsChecked;
        private string _NOTUSE_Caption;
        private string _NOTUSE_Key;
        private IRibbonTabSubViewModel _NOTUSE_Workspace;


        public bool IsChecked
        {
            get { return _NOTUSE_IsChecked; }
            set
            {
                if (_NOTUSE_IsChecked == value) return;
                _NOTUSE_IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string Caption
        {
            get { return Button != null ? Button.Label : _NOTUSE_Caption; }
            set
            {
                if (Button != null) Button.Label = value;
                else _NOTUSE_Caption = value;
                OnPropertyChanged("Caption");
            }
        }

        public string Key
        {
            get { return Button != null ? Button.Tag as string : _NOTUSE_Key; }
            set
            {
                if (Button != null) Button.Tag = value;
                else _NOTUSE_Key = value;
                OnPropertyChanged("Key");
            }
        }

        public IRibbonTabSubViewModel Workspace
        {
            get { return _NOTUSE_Workspace; }
            set
            {
                // Assigning a workspace also gives it a back reference to this view, which ShowTab
                // uses to reach the button.
                _NOTUSE_Workspace = value;
                if (_NOTUSE_Workspace != null) _NOTUSE_Workspace.RibbonView = this;
            }
        }

        public RibbonToggleButton Button { get; private set; }
        public string LargeImagePath { get; set; }


        public RibbonView(bool isChecked, string caption, string key, IRibbonTabSubViewModel workspace, string largeImagePath)
        {
            // Button is still null here, so Caption and Key go to their fields.
            IsChecked = isChecked;
            Caption = caption;
            Key = key;
            Workspace = workspace;
            LargeImagePath = largeImagePath;
        }

        /// <summary>
        /// Must run before Button is used; LargeImagePath must be an absolute URI, or the Uri
        /// constructor throws. The same image serves as the large and the small icon.
        /// </summary>
        public void Initialize()
        {
            Button = new RibbonToggleButton();
            Button.Label = _NOTUSE_Caption;
            Button.Tag = _NOTUSE_Key;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri(LargeImagePath);
            image.EndInit();
            Button.LargeImageSource = image;
            Button.SmallImageSource = image;
            Binding binding = new Binding("IsChecked") { Source = this };
            Button.SetBinding(RibbonToggleButton.IsCheckedProperty, binding);
        }
    }
}
