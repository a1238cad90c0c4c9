using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Stubs;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Die Funktionen des Pakets, mit dem der Benutzer angemeldet ist (<see cref="AuthenticationResult.PackageInfo"/>).
    /// Ohne Paket ist keine eingeschaltet.
    /// </summary>
    public static class PackageHelper
    {
        public static bool IsWeatherEnabled
        {
            get { return Package?.IsWeatherEnabled == true; }
        }

        public static bool IsBackUpEnabled
        {
            get { return Package?.Backups > 0; }
        }

        public static bool IsRespirationEnabled
        {
            get { return Package?.IsRespirationEnabled == true; }
        }

        public static bool IsDME2Enabled
        {
            get { return Package?.IsDME2Enabled == true; }
        }

        public static bool IsSaveMissionsEnabled
        {
            get { return Package?.IsSaveMissionsEnabled == true; }
        }

        /// <summary>
        /// Das Paket, dessen Namen die Anmeldung geliefert hat, wie es der Abrechnungsserver führt
        /// </summary>
        private static Package Package
        {
            get
            {
                AuthenticationResult authentication = ServiceFactory.Get<AuthenticationService>().Authentication;
                return authentication == null ? null : BillingServer.Instance.GetPackage(authentication.PackageInfo);
            }
        }
    }
}
