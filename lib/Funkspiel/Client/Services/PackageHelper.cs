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
            get { return Package != null && Package.IsWeatherEnabled; }
        }

        public static bool IsBackUpEnabled
        {
            get { return Package != null && Package.Backups > 0; }
        }

        public static bool IsRespirationEnabled
        {
            get { return Package != null && Package.IsRespirationEnabled; }
        }

        public static bool IsDME2Enabled
        {
            get { return Package != null && Package.IsDME2Enabled; }
        }

        public static bool IsSaveMissionsEnabled
        {
            get { return Package != null && Package.IsSaveMissionsEnabled; }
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
