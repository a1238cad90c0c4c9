using System.Reflection;
using System.Windows.Controls;

namespace QUAREFEN.Workspace.View
{
    /// <summary>
    /// Erweiterungen für die <see cref="PasswordBox"/>.
    /// </summary>
    public static class PasswordBoxExtensions
    {
        /// <summary>
        /// Setzt die Eingabemarke der PasswordBox an die Stelle <paramref name="index"/>
        /// (z. B. hinter das letzte Zeichen).
        /// </summary>
        public static void SetCaret(this PasswordBox passwordBox, int index)
        {
            // PasswordBox hat keine öffentliche Auswahl; sie wird über die interne Select-Methode gesetzt.
            var select = passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic);
            select.Invoke(passwordBox, new object[] { index, 0 });
        }
    }
}
