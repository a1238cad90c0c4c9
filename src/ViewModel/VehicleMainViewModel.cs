/*
 * Builds the "Fahrzeuge" ribbon tab. It checks the logged-in user's rights once, at construction,
 * adding the overview view only with ViewVehicles and the communication view only with
 * ViewCommunication. A user with neither right gets a tab with no views, and later rights changes
 * do not alter the tab.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using QUAREFEN.Funkspiel.Client.Services;
    using QUAREFEN.Funkspiel.Common;
    using QUAREFEN.Funkspiel.Properties;

    internal class VehicleMainViewModel : RibbonTabViewModel
    {
        public VehicleMainViewModel()
        {
            this.DisplayName = "Fahrzeuge";
            var auth = ServiceFactory.Get<AuthenticationService>();

            if (auth.Authentication.User.Rights.Contains(Right.ViewVehicles))
            {
                this.AddView(
                    Resources.CaptionOverview,
                    "pack://application:,,,/brariZo;component/Resources/Images/overview.png",
                    new VehicleOverViewModel());
            }

            if (auth.Authentication.User.Rights.Contains(Right.ViewCommunication))
            {
                this.AddView(
                    Resources.CaptionCommunication,
                    "pack://application:,,,/brariZo;component/Resources/Images/communication.png",
                    new CommunicationOverViewModel());
            }
        }
    }
}
