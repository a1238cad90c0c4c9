/*
 * Ribbon sub-tab view model that edits the TeamSpeak 2 and TeamSpeak 3 server settings together
 * with several prefix and vehicle-state settings. Activate adds an action group with a save button
 * to the host Tab and, on first activation, creates both server view models and loads the other
 * values from ConfigurationService. Deactivate removes the group again. Saving calls each server's
 * own Save and then stores the other values under fixed ConfigurationKey entries.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class TeamspeakSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        /// <summary>
        /// Built once and reused, so every activation adds the same group instance to Tab.
        /// </summary>
        private RibbonGroup actionGroup;

        public ConfigurationService Service
        {
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        public TeamSpeak2ServerViewModel TS2 { get; set; }

        public TeamSpeak3ServerViewModel TS3 { get; set; }

        public Command SaveCommand
        {
            get
            {
                // Each read creates a new Command; InitializeTab reads it once for the button.
                return new Command((p) => { Save(); });
            }
        }

        public string MissionPrefix { get; set; }
        public string StatusReportMissionPrefix { get; set; }
        public string StatusReportCommunicationPrefix { get; set; }
        public bool VehicleStateActivated { get; set; }
        public string VehicleStatePrefix { get; set; }

        public TeamspeakSetupViewModel()
            : base()
        {
        }

        private void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Speichern";
            btnSave.LargeImageSource = new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            btnSave.Command = SaveCommand;
            actionGroup.Items.Add(btnSave);
        }

        private void Save()
        {
            // TS2 and TS3 are created only in Activate, so this needs at least one activation
            // first.
            TS2.Save();
            TS3.Save();

            Service.Set(ConfigurationKey.MissionPrefix, MissionPrefix);
            Service.Set(ConfigurationKey.StatusReportMissionPrefix, StatusReportMissionPrefix);
            Service.Set(ConfigurationKey.StatusReportCommunicationPrefix, StatusReportCommunicationPrefix);
            Service.Set(ConfigurationKey.VehicleStateActivated, VehicleStateActivated.ToString());
            Service.Set(ConfigurationKey.VehicleStatePrefix, VehicleStatePrefix);
        }

        public void Activate()
        {
            if (actionGroup == null)
            {
                InitializeTab();
            }
            // Tab must be assigned before Activate or Deactivate is called.
            Tab.Items.Add(actionGroup);

            // Stored values are read only on the first activation; later activations keep any
            // edits that have not been saved.
            if (TS2 == null && TS3 == null)
            {
                TS2 = new TeamSpeak2ServerViewModel();
                TS3 = new TeamSpeak3ServerViewModel();

                MissionPrefix = Service.Get(ConfigurationKey.MissionPrefix);
                StatusReportMissionPrefix = Service.Get(ConfigurationKey.StatusReportMissionPrefix);
                StatusReportCommunicationPrefix = Service.Get(ConfigurationKey.StatusReportCommunicationPrefix);
                // A missing or unparsable stored flag counts as off.
                if (bool.TryParse(Service.Get(ConfigurationKey.VehicleStateActivated), out var value))
                {
                    VehicleStateActivated = value;
                }
                else
                {
                    VehicleStateActivated = false;
                }
                VehicleStatePrefix = Service.Get(ConfigurationKey.VehicleStatePrefix);


            }
        }

        public void Deactivate()
        {
            Tab.Items.Remove(actionGroup);
        }

        public RibbonTab Tab { get; set; }
        public LstWindowViewModel LstViewModel { get; set; }
        public RibbonView RibbonView { get; set; }
    }
}
