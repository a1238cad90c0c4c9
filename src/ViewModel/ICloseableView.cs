/*
 * Declares a two-method contract, WaitForClose and Close, for closeable views.
 */
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Common;
using System.Windows.Controls.Ribbon;

namespace QUAREFEN.Funkspiel.ViewModel
{
    public interface ICloseableView
    {
        void WaitForClose();

        void Close();
    }
}
