using System.Windows.Controls;
using QUAREFEN.Workspace.View;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Eine UserControl, die das Ändern des Passwortes ermöglicht.
    /// </summary>
    public partial class ChangePasswordView : UserControl
    {
        /// <summary>
        /// Das zuvor gesetzte ViewModel.
        /// </summary>
        private ViewModel.ChangePasswordViewModel oldViewModel;

        /// <summary>
        /// Das ViewModel dieser Datenansicht.
        /// </summary>
        private ViewModel.ChangePasswordViewModel ViewModel
        {
            get
            {
                return DataContext as ViewModel.ChangePasswordViewModel;
            }
        }

        /// <summary>
        /// Erstellt eine neue <see cref="ChangePasswordView"/>.
        /// </summary>
        public ChangePasswordView()
        {
            InitializeComponent();

            // PasswordBox.Password cannot be bound in WPF, so values from the model are copied
            // into the boxes through the model's PropertyChanged event.
            DataContextChanged += ViewModel_Changed;
        }

        /// <summary>
        /// Das ViewModel wurde geändert.
        /// </summary>
        /// <param name="sender">Der Auslöser des Events.</param>
        /// <param name="e">Die Daten des Eventes.</param>
        private void ViewModel_Changed(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Detach the previous model, otherwise it would keep writing into these boxes after
            // being replaced.
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;

            if (ViewModel != null)
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Stored so the next DataContext change can detach this model; null when the
            // DataContext is not a ChangePasswordViewModel.
            oldViewModel = ViewModel;
        }

        /// <summary>
        /// Die Property des ViewModels wurde geändert.
        /// </summary>
        /// <param name="sender">Der Auslöser des Events.</param>
        /// <param name="e">Die Daten des Eventes.</param>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e == null)
                return;

            switch (e.PropertyName)
            {
                // Other model properties do not affect this view.
                default:
                    break;

                case nameof(QUAREFEN.Funkspiel.ViewModel.ChangePasswordViewModel.Password):
                    // Setting the box raises PasswordChanged, which writes the same value back
                    // into the model.
                    Password.Password = ViewModel.Password;

                    // Puts the cursor after the last character so typing continues at the end.
                    if (Password.Password != null)
                        Password.SetCaret(Password.Password.Length);

                    break;

                case nameof(QUAREFEN.Funkspiel.ViewModel.ChangePasswordViewModel.PasswordCheck):
                    // Same round trip as above, through PasswordCheckBox_PasswordChanged.
                    PasswordCheck.Password = ViewModel.PasswordCheck;

                    if (PasswordCheck.Password != null)
                        PasswordCheck.SetCaret(PasswordCheck.Password.Length);

                    break;
            }
        }

        /// <summary>
        /// Das Password wurde geändert.
        /// </summary>
        /// <param name="sender">Der Auslöser des Events.</param>
        /// <param name="e">Die Daten des Eventes.</param>
        private void PasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.Password = (sender as PasswordBox).Password;
        }

        /// <summary>
        /// Das Passwort wurde geändert.
        /// </summary>
        /// <param name="sender">Der Auslöser des Events.</param>
        /// <param name="e">Die Daten des Eventes.</param>
        private void PasswordCheckBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.PasswordCheck = (sender as PasswordBox).Password;
        }
    }
}
