using QUAREFEN.Funkspiel.ViewModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Ein view für die Region.
    /// </summary>
    class RegionView : UserControl
    {
        public delegate void IsSelectingEventhandler(RegionViewModel region);
        /// <summary>
        /// Every RegionView subscribes to this static event while it is loaded, so raising it
        /// reaches all instances on a shown map.
        /// </summary>
        public static event IsSelectingEventhandler IsSelecting;

        private void OnIsSelecting()
        {
            if (IsSelecting != null)
                IsSelecting(DataContext as RegionViewModel);
        }

        /// <summary>
        /// Initialisiert eine neue Region.
        /// </summary>
        public RegionView()
        {
            // Only while loaded, so a view removed from the canvas lets go of the static event.
            Loaded += (sender, e) => IsSelecting += RegionView_IsSelecting;
            Unloaded += (sender, e) => IsSelecting -= RegionView_IsSelecting;
            AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta));
            AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(Thumb_DragCompleted));
        }

        /// <summary>
        /// Ein Griff eines Punktes verschiebt den Punkt, die Fläche verschiebt die ganze Region.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var point = (e.OriginalSource as Thumb).DataContext as RegionPointViewModel;
            if (point != null)
            {
                point.AbsoluteX += e.HorizontalChange;
                point.AbsoluteY += e.VerticalChange;
            }
            else
                (DataContext as RegionViewModel).Position.Move(e.HorizontalChange, e.VerticalChange);
        }

        /// <summary>
        /// Am Ende des Ziehens rastet der Punkt bzw. die Region an den anderen ein.
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var point = (e.OriginalSource as Thumb).DataContext as RegionPointViewModel;
            var region = DataContext as RegionViewModel;
            if (point != null)
                point.Snap();
            else
                region.Parent.Snap(region);
        }

        /// <summary>
        /// Bei Klick auf die Region wird diese an vorderste Position im RegionCollectionView geschoben.
        /// </summary>
        /// <param name="e">Die Ereignissargumente</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Order matters here. OnIsSelecting first resets every region, including this one, to
            // unselected with ZIndex int.MinValue. Only then is this region raised and selected.
            // Swapping the steps would undo the new selection.
            OnIsSelecting();
            var vm = DataContext as RegionViewModel;

            Panel.SetZIndex(this, int.MaxValue);
            vm.IsSelected = true;
            Focus();
        }

        /// <summary>
        /// Ruft OnMouseLeftButtonDown auf. Wird benutzt, wenn eine Bearbeitungsregion von der Region
        /// RegionView unabhängig ist.
        /// </summary>
        /// <param name="e">Die Ereignissargumente</param>
        public void ForwardMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Passing null deselects every region and sends null to all listeners.
        /// </summary>
        public static void DeselectAll()
        {
            if (IsSelecting != null)
                IsSelecting(null);
        }

        private void RegionView_IsSelecting(RegionViewModel region)
        {
            (DataContext as RegionViewModel).IsSelected = false;
            Panel.SetZIndex(this, int.MinValue);
        }
    }
}
