using QUAREFEN.Funkspiel.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Ein Button, der in einem RegionView zum hinzufügen von neuen Punkten bei der Bearbeitung benutzt wird.
    /// </summary>
    class AddPointArea : System.Windows.Controls.Button
    {
        /// <summary>
        /// Wird beim Klick des Buttons aufgerufen und fordert das AddPointAreaViewModel auf, einen neuen Punkt zu erstellen,
        /// der an der Position der MouseCoordinates eingereit wird.
        /// </summary>
        protected override void OnClick()
        {
            // The position is measured relative to this button, so the new point is in the
            // button's own coordinates. Content must be an AddPointAreaViewModel.
            base.OnClick();
            (Content as AddPointAreaViewModel).InsertNewPoint(Mouse.GetPosition(this));
        }
    }
}
