namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Ergebnis eines Datei-Uploads. Die Namen, unter denen die Aufrufer dasselbe Ergebnis lesen,
    /// teilen sich ihren Wert.
    /// </summary>
    public enum FileUploadState
    {
        /// <summary>
        /// Es wurde keine Datei gewählt
        /// </summary>
        None = 0,

        /// <summary>
        /// Der Upload ist fehlgeschlagen
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Die Datei ist größer als 1024 KB
        /// </summary>
        InvalidSize = 2,
        OverSized = InvalidSize,

        /// <summary>
        /// Die Datei ist größer als der freie Speicher
        /// </summary>
        InvalidSpace = 3,
        OutOfSpace = InvalidSpace,

        /// <summary>
        /// Die Datei wurde hochgeladen
        /// </summary>
        FinishedSuccessfully = 4,
        Succeeded = FinishedSuccessfully,

        /// <summary>
        /// Die gleiche Datei liegt bereits auf dem Server
        /// </summary>
        Finished = 5,
        Similar = Finished,
    }
}
