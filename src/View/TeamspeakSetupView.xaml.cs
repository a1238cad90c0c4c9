/*
 * Keeps two password boxes in step with the Password values of the TS2 and TS3 objects of a
 * TeamspeakSetupViewModel, in both directions. PasswordBox.Password is not a dependency property,
 * so this is done in code and not by binding. A Password change reported by either object is
 * copied into its box, and each key release in a box copies the box's text back.
 */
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

            DataContextChanged += TeamspeakSetupView_DataContextChanged;
        }

        /// <summary>
        /// Once the DataContext is a TeamspeakSetupViewModel, both handlers are attached and the
        /// passwords it holds are copied into the boxes.
        /// </summary>
        private void TeamspeakSetupView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is TeamspeakSetupViewModel)
            {
                var dataContext = DataContext as TeamspeakSetupViewModel;
                dataContext.TS2.PropertyChanged += TS2_PropertyChanged;
                dataContext.TS3.PropertyChanged += TS3_PropertyChanged;
                TS2Password.Password = dataContext.TS2.Password;
                TS3Password.Password = dataContext.TS3.Password;
            }
        }

        private void TS2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Password is mirrored; other property changes of TS2 leave the box as it is.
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
        /// A key released before the DataContext is a TeamspeakSetupViewModel changes nothing in
        /// any model.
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
