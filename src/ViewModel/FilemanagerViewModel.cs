/*
 * Supplies the file manager ribbon tab with an Aktionen group holding one refresh button, and
 * lists the synchronized files. The group is built on the first Activate, added to Tab on each
 * activation and removed again on Deactivate. Files comes from the global cache at the first
 * activation only. Refresh loads the file list from the synchronizer service. Whenever files are
 * present, the refresh button is disabled and given an up-to-date tooltip.
 */
using System;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class FilemanagerViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        #region Members

        private RibbonGroup actionGroup;
        private RibbonButton refreshButton;

        #endregion Members

        #region Properties

        #region IRibbonTabSubViewModel implementation

        #region Tab

        public RibbonTab Tab { get; set; }

        #endregion Tab

        #region LstViewModel

        public LstWindowViewModel LstViewModel { get; set; }

        #endregion LstViewModel

        #region RibbonView

        public RibbonView RibbonView { get; set; }

        #endregion RibbonView

        #endregion IRibbonTabSubViewModel implementation

        #region ViewModels

        #region Files

        public FileInfoReposiotryViewModel Files { get; private set; }

        #endregion Files

        #endregion ViewModels

        #region Commands

        #region RefreshCommand

        public Command RefreshCommand { get; private set; }

        #endregion RefreshCommand

        #endregion Commands

        #endregion Properties

        #region Constructors

        public FilemanagerViewModel()
        {
            RefreshCommand = new Command((param) => Refresh());
        }

        #endregion Constructors

        #region Commands

        /// <summary>
        /// Needs a prior Activate, which sets Files and creates refreshButton. An empty result
        /// leaves the button enabled for another try.
        /// </summary>
        private void Refresh()
        {
            var service = ServiceFactory.Get<SynchronizerService>();
            Files.Model = service.GetFiles();

            if (Files.Count != 0)
            {
                refreshButton.IsEnabled = false;
                refreshButton.ToolTip = Properties.Resources.FilesAreUpToDate;
            }
        }

        #endregion Commands

        #region Methods

        /// <summary>
        /// Builds the group and its button without attaching them; Activate adds the group to Tab.
        /// </summary>
        protected void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            refreshButton = new RibbonButton();
            refreshButton.Label = "Aktualisieren";
            refreshButton.SmallImageSource = new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/refresh.png"));
            refreshButton.Command = RefreshCommand;

            actionGroup.Items.Add(refreshButton);
        }

        #region IRibbonTabSubViewModel implementation

        /// <summary>
        /// Tab must be set before this runs, and the group is created only once across activations.
        /// </summary>
        public void Activate()
        {
            if (actionGroup == null)
            {
                InitializeTab();
            }

            Tab.Items.Add(actionGroup);

            // Files is assigned once, so later activations keep the list and the button state as
            // they are.
            if (Files != null)
            {
                return;
            }

            Files = GlobalRepositoryCache.FileInfoViewModel;

            if (Files.Count != 0)
            {
                refreshButton.IsEnabled = false;
                refreshButton.ToolTip = Properties.Resources.FilesAreUpToDate;
            }
        }

        public void Deactivate()
        {
            Tab.Items.Remove(actionGroup);
        }

        #endregion IRibbonTabSubViewModel implementation

        #endregion Methods
    }
}
