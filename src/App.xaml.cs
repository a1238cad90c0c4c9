using System.Windows;

namespace QUAREFEN.Funkspiel
{
    /// <summary>
    /// Der Start des Programms: öffnet das Hauptfenster.
    /// </summary>
    public partial class App : Application
    {
    }
}
