using System;
using System.Windows;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Eigenes Fenster eines Hardware-Panels; zeigt es über ein <see cref="TransparentWindowViewModel"/>.
    /// </summary>
    public partial class TransparentWindow : Window
    {
        internal TransparentWindow(WorkspaceViewModel viewModel)
        {
            InitializeComponent();
            var windowViewModel = new TransparentWindowViewModel(viewModel);
            windowViewModel.RequestClose += (sender, e) => Dispatcher.Invoke(new Action(Close));
            DataContext = windowViewModel;
        }
    }
}
