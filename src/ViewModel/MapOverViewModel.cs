/*
 * Builds the tab that groups map views. The map view is always added. A region overview is added
 * before it only when the signed-in user holds the mission-text right and the credential id
 * matches one of three fixed ids.
 */
using System;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MapOverViewModel : RibbonTabViewModel
    {
        public MapOverViewModel() : base()
        {
            DisplayName = "Karten";

            Client.Services.AuthenticationService authService = Client.Services.ServiceFactory.Get<Client.Services.AuthenticationService>();
            if (authService.Authentication.User.Rights.Contains(Common.Right.ManageMissionTexts))
            {
                // Both conditions must hold: the right alone does not add the region view.
                if (authService.Credentials.Id.Equals(new Guid("dc57c3f1-257a-42c0-9300-8fa645304f88"))
                    || authService.Credentials.Id.Equals(new Guid("80e84ca7-1912-4ad2-b756-0c2b1f8822e3"))
                    || authService.Credentials.Id.Equals(new Guid("8f46266a-87d3-4ea0-a1d9-5a52b89e09ab")))
                {
                    AddView("Unwetter", "pack://application:,,,/brariZo;component/Resources/Images/region.png", new RegionOverViewModel());
                }
            }

            AddView("Karte", "pack://application:,,,/brariZo;component/Resources/Images/map.png", new MapViewModel());
        }
    }
}
