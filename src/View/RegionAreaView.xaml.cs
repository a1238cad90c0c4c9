using System.Windows.Controls;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Die Fläche einer Region im Template des RegionView. Ein Klick darauf wählt die Region aus.
    /// </summary>
    public partial class RegionAreaView : UserControl
    {
        /// <summary>
        /// Initialisiert eine neue RegionAreaView.
        /// </summary>
        public RegionAreaView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gibt den Klick an den RegionView weiter, der die Region auswählt, und markiert ihn als
        /// behandelt. Sonst erreicht er den Canvas der RegionCollectionView, der alle Regionen
        /// wieder abwählt.
        /// </summary>
        /// <param name="e">Die Ereignissargumente</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var region = TemplatedParent as RegionView;
            if (region != null)
            {
                region.ForwardMouseLeftButtonDown(e);
                e.Handled = true;
            }
        }
    }
}
