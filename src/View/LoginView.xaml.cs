/*
 * Code-behind for a login control: it copies the password between the password box and a
 * LoginViewModel data context, and it sends button clicks and Return key presses to that model's
 * LoginCommand. At construction the first empty field takes keyboard focus. The click handlers and
 * the hyperlink handler all open a fixed web address through OpenBrowser, which shows a warning
 * message box when starting the process throws Win32Exception.
 */
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Funkspiel.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            // The username box gets focus if it is empty, otherwise the password box if it is
            // empty; when both hold text, neither is focused.
            if (string.IsNullOrEmpty(_Username.Text))
                _Username.Focus();
            else if (string.IsNullOrEmpty(_Password.Password))
                _Password.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is LoginViewModel)
            {
                var dataContext = DataContext as LoginViewModel;
                // The password box's value is copied into the model by hand before the command
                // runs, and the view itself is passed as the command parameter.
                dataContext.Password = _Password.Password;
                dataContext.LoginCommand.Execute(this);
            }
        }

        private void Input_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return goes through the same path as a click; null event args are passed because
                // Button_Click never reads them.
                Button_Click(sender, null);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is LoginViewModel)
            {
                var dataContext = DataContext as LoginViewModel;
                // On load the model's stored password is put into the password box, so a kept
                // password shows without being typed again.
                _Password.Password = dataContext.Password;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenBrowser(e.Uri.AbsoluteUri);
            // Marking the request handled ends further processing of the navigation.
            e.Handled = true;
        }

        private void UpdateMessagePatreon_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://patreon.example/posts/update-notice");
        }

        private void UpdateMessageDiscord_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://chat.example/channels/update-notice");
        }

        private void SupportEndPatreon_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://patreon.example/posts/support-end");
        }

        private void SupportEndDiscord_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://chat.example/channels/support-end");
        }

        private void OpenBrowser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception)
            {
                // The failed URL fills the first placeholder of the localized warning text.
                ViewModel.MessageBox.Show(string.Format(Properties.Resources.ShowWebsiteFailed, url), Properties.Resources.ShowWebsiteFailedCaption, MessageBoxIcon.Warning);
            }
        }

        private void Mail_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://mail.support.vendor.example");
        }

        private void Patreon_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://patreon.vendor.example");
        }

        private void Discord_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://discord.vendor.example");
        }

        private void WhatsApp_OnClick(object sender, RoutedEventArgs e)
        {
            OpenBrowser("https://whatsapp.support.vendor.example");
        }
    }
}
