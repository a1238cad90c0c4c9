using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dialog zur Auswahl einer Datei für den Upload. Einzige Stelle der Dienste, die
    /// PresentationFramework berührt.
    /// </summary>
    internal static class UploadFileDialog
    {
        /// <summary>
        /// Lässt eine Datei auswählen
        /// </summary>
        /// <returns>Der Pfad der Datei; null, wenn keine gewählt wurde</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Show(string title, string filter)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = title;
            dialog.Filter = filter;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
