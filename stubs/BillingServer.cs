// Stand-in for the billing server that says which package the game server's owner has paid for.
// Unpaid: no package (shown as "Free") unless a test's own call sets one with SetPackage.
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Der Abrechnungsserver
    /// </summary>
    public class BillingServer
    {
        private static readonly BillingServer instance = new BillingServer();
        private Package package;

        private BillingServer()
        {
        }

        public static BillingServer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Setzt das bezahlte Paket (null: keines)
        /// </summary>
        public void SetPackage(Package paidPackage)
        {
            package = paidPackage;
        }

        /// <summary>
        /// Der Name des bezahlten Pakets; leer, solange keines bezahlt ist
        /// </summary>
        public string PackageInfo
        {
            get { return package == null ? string.Empty : package.Name; }
        }

        /// <summary>
        /// Das bezahlte Paket, wenn es <paramref name="name"/> heißt; sonst null
        /// </summary>
        public Package GetPackage(string name)
        {
            Package paid = package;
            return paid != null && !string.IsNullOrEmpty(name) && paid.Name == name ? paid : null;
        }
    }
}
