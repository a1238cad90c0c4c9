using System;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Unwetterwarnungen und den Export der Unwetterkarte
    /// </summary>
    public class WarningService : GenericService<Warning, WarningRepository>
    {
        public WarningService()
            : base(GenericServiceType.Warning)
        {
        }

        /// <summary>
        /// Veröffentlicht die Unwetterkarte am Server. In <paramref name="html"/> steht "{0}" für die
        /// Adresse des Bildes.
        /// </summary>
        /// <param name="html">Die Seite</param>
        /// <param name="image">Das Bild (PNG)</param>
        /// <param name="callback">Erhält die Adresse der veröffentlichten Seite</param>
        public void Export(string html, byte[] image, Action<string> callback)
        {
            string address = Server.Export(html, image);
            if (callback != null)
            {
                callback(address);
            }
        }
    }
}
