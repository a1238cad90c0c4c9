/*
 * Defines an icon enum with two values, None and Warning.
 */
using System.Windows;


namespace QUAREFEN.Funkspiel.ViewModel
{
    enum MessageBoxIcon
    {
        None,
        Warning,
    }
}
