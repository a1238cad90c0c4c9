using QUAREFEN.Funkspiel.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Anzeige eines Melders (DMEViewModel und seine Skins): die aktuelle Meldung und die Tasten,
    /// mit denen durch die empfangenen Meldungen geblättert wird.
    /// </summary>
    public partial class DMEView : UserControl
    {
        /// <summary>
        /// Initialisiert eine neue DMEView.
        /// </summary>
        public DMEView()
        {
            InitializeComponent();
        }

        private void Up_Click(object sender, RoutedEventArgs e)
        {
            // MessageUp and MessageDown are methods, not commands, so the buttons call them here.
            (DataContext as DMEViewModel).MessageUp();
        }

        private void Down_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as DMEViewModel).MessageDown();
        }
    }
}
