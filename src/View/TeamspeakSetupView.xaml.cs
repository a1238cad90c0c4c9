using QUAREFEN.Funkspiel.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Ein Ausschnitt des Setup-Prozesses für den Teamspeak-Download.
    /// </summary>
    public partial class TeamspeakSetupView : UserControl
    {
        public TeamspeakSetupView()
        {
            InitializeComponent();

            // The TS3 handler is attached only if the DataContext is already a
            // TeamspeakSetupViewModel when the constructor runs.
            if(DataContext is TeamspeakSetupViewModel)
            {
                (DataContext as TeamspeakSetupViewModel).TS3.PropertyChanged += TS3_PropertyChanged;
            }
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound. For that reason
        /// the values are copied by hand in both directions.
        /// </summary>
        private void TS2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Password")
            {
                TS2Password.Password = (DataContext as TeamspeakSetupViewModel).TS2.Password;
            }
        }

        private void TS3_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Password")
            {
                TS3Password.Password = (DataContext as TeamspeakSetupViewModel).TS3.Password;
            }
        }

        /// <summary>
        /// The password is copied to the view model on every key release.
        /// </summary>
        private void TS2Password_KeyUp(object sender, KeyEventArgs e)
        {
            if (DataContext is TeamspeakSetupViewModel)
            {
                (DataContext as TeamspeakSetupViewModel).TS2.Password = TS2Password.Password;
            }
        }

        private void TS3Password_KeyUp(object sender, KeyEventArgs e)
        {
            if (DataContext is TeamspeakSetupViewModel)
            {
                (DataContext as TeamspeakSetupViewModel).TS3.Password = TS3Password.Password;
            }
        }
    }
}
