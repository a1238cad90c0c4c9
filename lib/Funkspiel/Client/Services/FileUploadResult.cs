using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Das Ergebnis eines Datei-Uploads
    /// </summary>
    public class FileUploadResult
    {
        public FileUploadResult(FileUploadState state, FileInfo file)
        {
            State = state;
            File = file;
        }

        /// <summary>
        /// Wie der Upload ausging
        /// </summary>
        public FileUploadState State { get; private set; }

        /// <summary>
        /// Die hochgeladene (oder schon vorhandene) Datei; null, wenn es keine gibt
        /// </summary>
        public FileInfo File { get; private set; }
    }
}
