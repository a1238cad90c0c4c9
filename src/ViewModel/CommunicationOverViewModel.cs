/*
 * Keeps a live list of vehicles that have reported a state, newest report first, for the
 * communication tab. It listens to the VehicleService: a replaced vehicle with a changed State is
 * inserted, moved to the top or removed, and a reset clears everything. List changes go through
 * the dispatcher, and a dictionary keyed by vehicle id mirrors Items for lookup. New reports play
 * the state's sound and post a quick info, while the initial load on activation does neither.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls.Ribbon;
    using Workspace;
    using Workspace.ViewModel;
    using Client.Services;
    using Common;
    using QUAREFEN.Funkspiel.Model;
    using QUAREFEN.Funkspiel.Properties;
    using QUAREFEN.Core;


    internal class CommunicationOverViewModel : LstWindowWorkspaceViewModel, IRibbonTabSubViewModel
    {

        #region Konstruktoren

        public CommunicationOverViewModel()
        {
            this.DisplayName = "Kommunikation";
            this.Items = new ObservableCollection<CommunicationItemViewModel>();
            this.itemsMapping = new Dictionary<Int32, CommunicationItemViewModel>();
            ServiceFactory.Get<VehicleService>().CollectionChanged += Service_CollectionChanged;
            this.Items.CollectionChanged += this.Items_CollectionChanged;

            this.StatusReportSubmit = new Command(p => AlertTeamspeak());
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NoEntriesVisibility starts as Visible, the enum's default, and from then on tracks
            // whether Items is empty.
            this.NoEntriesVisibility = this.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Eigenschaften

        protected VehicleService Service { get { return ServiceFactory.Get<VehicleService>(); } }

        public ObservableCollection<CommunicationItemViewModel> Items { get; set; }

        private Visibility noEntriesVisibility;
        public Visibility NoEntriesVisibility
        {
            get{return this.noEntriesVisibility;}
            set
            {
                if (this.noEntriesVisibility == value) return;

                this.noEntriesVisibility = value;
                OnPropertyChanged("NoEntriesVisibility");
            }
        }

        #region Teamspeak

        private MessageService messageService;
        public MessageService MessageService
        {
            get {return this.messageService ?? (this.messageService = ServiceFactory.Get<MessageService>());}
        }

        private String statusReport;
        public String StatusReport
        {
            get { return this.statusReport; }
            set
            {
                if (this.statusReport == value)
                {
                    return;
                }

                this.statusReport = value;
                OnPropertyChanged("StatusReport");
            }
        }

        public Command StatusReportSubmit { get; private set; }

        #endregion
        #endregion

        #region Methoden

        private void Service_CollectionChanged(Object sender, EventArgs<CollectionChangedInfo> e)
        {
            // Only a Replace whose changed properties include State counts as a new report;
            // actions other than Reset are ignored.
            if(e.Value.Action == NotifyCollectionChangedAction.Replace && e.Value.ChangedProperties.Contains("State"))
            {
                if(!(e.Value.Item is Vehicle))
                    return;

                var model = e.Value.Item as Vehicle;

                GlobalDispatcher.InvokeIfRequired(() => InserVehicle(model));
            }
            else if(e.Value.Action == NotifyCollectionChangedAction.Reset)
            {
                // The mapping is cleared with Items through the dispatcher, so both stay in step.
                GlobalDispatcher.InvokeIfRequired(() => { this.Items.Clear(); this.itemsMapping.Clear(); });
            }
        }

        /// <summary>
        /// Removes, moves or adds the vehicle's item, and must run on the dispatcher thread, as
        /// both callers ensure.
        /// </summary>
        private void InserVehicle(Vehicle model, Boolean isInitial = false)
        {
            // A cleared state or a negative UserId takes the vehicle off the list and disposes its
            // item; an unknown vehicle is left alone.
            if(String.IsNullOrEmpty(model.State) || model.UserId < 0)
            {
                if(this.itemsMapping.ContainsKey(model.Id))
                {
                    var itemToRemove = this.itemsMapping[model.Id];

                    this.Items.Remove(itemToRemove);
                    this.itemsMapping.Remove(model.Id);

                    itemToRemove.Dispose();
                }

                return;
            }

            CommunicationItemViewModel viewModel;
            if(this.itemsMapping.ContainsKey(model.Id))
            {
                viewModel = this.itemsMapping[model.Id];

                // A repeated report moves the item to the front and clears its answered mark. For
                // example, vehicle 7 at index 3 goes to index 0 and must be answered again.
                var oldIndex = this.Items.IndexOf(viewModel);

                this.Items.Move(oldIndex, 0);
                viewModel.Reset();
            }
            else
            {
                // A new vehicle gets a fresh item at the front, registered in itemsMapping so that
                // later reports find it.
                viewModel = new CommunicationItemViewModel {Model = model};

                this.Items.Insert(0, viewModel);
                this.itemsMapping[model.Id] = viewModel;
            }

            // The initial load stops here, so existing states neither replay their sound nor
            // produce quick infos.
            if(isInitial)
                return;

            var state = viewModel.StateInstance;
            if(state != null && state.Sound != null)
                state.Sound.Play();

            ShowQuickInfo(viewModel);
        }

        private void ShowQuickInfo(VehicleViewModel viewModel)
        {
            if(viewModel == null)
                return;

            var info = new QuickInfo(this.DisplayName, String.Format(CultureInfo.InvariantCulture, Resources.StateChanged, viewModel.Name, viewModel.State));
            // Clicking the quick info closes it and shows this tab; the close command only removes
            // it.
            info.Command = new Command(p =>
            {                
                LstViewModel.ExecuteAndCloseQuickInfo(info, new Command(p2 => {LstViewModel.ShowTab(Tab, this);}));
            });
            info.CloseCommand = new Command(p => LstViewModel.CloseQuickInfo(info));
            LstViewModel.AddQuickInfo(info);
        }

        private void AlertTeamspeak()
        {
            MessageService.AlertTeamSpeak(this.StatusReport, TeamspeakAlertMode.Text);
            // The report text is cleared after sending, so the input is empty for the next report.
            this.StatusReport = null;
        }

        #region WorkspaceViewModel

        public override void Activate()
        {
            // Returns early while isActivated is set, so repeated activation does not reload the
            // list.
            if(isActivated)
                return;

            base.Activate();

            // Loading runs on a worker task, which waits for the service's loaded signal before
            // walking the list. It then inserts each vehicle that has a state through the
            // dispatcher, as an initial entry.
            Task.Factory.StartNew(() =>
                {
                    var vehicleService = ServiceFactory.Get<VehicleService>();
                    var vehicles = vehicleService.GetList(false);
                    vehicleService.WaitForListLoaded.WaitOne();

                    foreach(Vehicle vehicle in vehicles)
                    {
                        if(!String.IsNullOrEmpty(vehicle.State))
                            GlobalDispatcher.InvokeIfRequired((Action)(() => InserVehicle(vehicle, true)));
                    }
                });
        }

        #endregion

        #endregion

        #region Felder

        /// <summary>
        /// Maps each vehicle id to its item in Items. Every add and remove updates both, so a
        /// lookup never needs to scan the collection.
        /// </summary>
        private readonly Dictionary<Int32, CommunicationItemViewModel> itemsMapping;

        #endregion

        #region IRibbonTabSubViewModel

        public RibbonView RibbonView { get; set; }

        #endregion

    }

}
