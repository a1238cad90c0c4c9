using System;
using System.ComponentModel;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.ViewModel;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Das Hauptfenster mit dem Ribbon. Der Ribbon wird dem <see cref="LstWindowViewModel"/>
    /// übergeben, bevor ein Tab hinzukommt.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private readonly LstWindowViewModel viewModel;

        public MainWindow()
        {
            InitializeComponent();
            viewModel = new LstWindowViewModel();
            viewModel.Ribbon = Ribbon;
            viewModel.RequestClose += ViewModel_RequestClose;
            DataContext = viewModel;
        }

        private void ViewModel_RequestClose(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(Close));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            viewModel.OnClose();
        }
    }
}
