using QUAREFEN.Funkspiel.ViewModel;
using System.Globalization;
using System.Windows.Controls;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Ein Fahrzeug der Fahrzeugübersicht (VehicleViewModel).
    /// </summary>
    public partial class VehicleView : UserControl
    {
        /// <summary>
        /// Initialisiert eine neue VehicleView.
        /// </summary>
        public VehicleView()
        {
            InitializeComponent();
        }

        private void User_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The setter of VehicleViewModel.User does not change the crew; UserId does. A selection
            // that only mirrors the current User, or that was lost (null), changes nothing.
            var vehicle = DataContext as VehicleViewModel;
            var user = (sender as ComboBox).SelectedItem as UserViewModel;
            if (vehicle == null || user == null || vehicle.Model.UserId == user.Id)
                return;

            vehicle.UserId = user.Id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
