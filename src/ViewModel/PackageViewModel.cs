/*
 * Lists a fixed set of four packages and marks as active the one whose name equals the
 * authenticated user's PackageInfo. The ribbon Activate and Deactivate hooks do nothing.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class PackageViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        public ObservableCollection<Package> Packages { get; private set; }

        public PackageViewModel()
        {
            this.Packages = new ObservableCollection<Package>();
            this.Packages.Add(new Package("Free", 1, "free@vendor.example", 0, false, false, false, Package.UpdateTypes.None, false, false, false));
            this.Packages.Add(new Package("Lite", 100, "premium@vendor.example", 0, false, false, false, Package.UpdateTypes.Major, true, true, true));
            this.Packages.Add(new Package("Deluxe Pure", 100, "performance@vendor.example", 0, false, false, false, Package.UpdateTypes.Major, true, true, true));
            this.Packages.Add(new Package("Deluxe", 1000, "performance@vendor.example", 1, true, true, false, Package.UpdateTypes.Major, true, true, true));

            var authService = ServiceFactory.Get<AuthenticationService>();
            // Only the first package whose name matches is marked active; if none matches, no
            // package is active.
            foreach (var package in this.Packages) {
                if (package.Name == authService.Authentication.PackageInfo) {
                    package.IsActive = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the ribbon; the packages are shown only through binding to Packages.
        /// </summary>
        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public RibbonTab Tab { get; set; }
        public LstWindowViewModel LstViewModel { get; set; }
        public RibbonView RibbonView { get; set; }
    }
}
