using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Creates the VehicleOverViewModel
    /// </summary>
    internal class VehicleOverViewModel : HyperCacheRibbonTabViewModel<VehicleService>
    {
        /// <summary>
        /// The release button
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Bei Initialisierung erzeugt")]
        private RibbonButton releaseButton;

        /// <summary>
        /// Gets the vehicle list.
        /// </summary>
        /// <value>
        /// The vehicle list.
        /// </value>
        public VehicleRepositoryViewModel VehicleList { get; private set; }

        /// <summary>
        /// Gets the new vehicle command.
        /// </summary>
        /// <value>
        /// The new vehicle command.
        /// </value>
        public Command NewVehicleCommand => new Command(param => this.AddEmpty());

        /// <summary>
        /// Gets the release vehicle command.
        /// </summary>
        /// <value>
        /// The release vehicle command.
        /// </value>
        public Command ReleaseVehicleCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleOverViewModel" /> class.
        /// </summary>
        public VehicleOverViewModel()
        {
            this.DisplayName = "Fahrzeuge";

            // VehicleList stays null until Activate, so Release cannot execute before activation
            // or while no vehicle is current.
            this.ReleaseVehicleCommand = new Command(
                param => this.Release(),
                x => this.VehicleList != null && this.VehicleList.Current != null);
        }

        /// <summary>
        /// Adds an empty Vehicle entry to repository
        /// </summary>
        private void AddEmpty()
        {
            // If the list's model is not a VehicleRepository, nothing is added.
            if (this.VehicleList.Model is VehicleRepository repository)
            {
                var newItem = repository.AddEmpty();

                // The service assigns the Id after the item is added. Without AutoSave the item is
                // persisted only by a later Save.
                newItem.Id = this.Service.GetNewId();

                if (this.AutoSave)
                {
                    this.Service.Save(newItem);
                }
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        protected override void Save()
        {
            base.Save();

            // After the base save, the whole vehicle repository is saved through the service.
            var repository = this.VehicleList.Model as VehicleRepository;
            if (repository != null)
            {
                this.Service.Save(repository);
            }
        }

        /// <summary>
        /// Releases the current vehicle.
        /// </summary>
        private void Release()
        {
            // This relies on the command's CanExecute having confirmed that Current is not null.
            this.VehicleList.Current.Release();
        }

        /// <summary>
        /// Initializes the tab.
        /// </summary>
        protected override void InitializeTab()
        {
            base.InitializeTab();

            // Action
            var newButton = new RibbonButton
            {
                Label = "Neues Fahrzeug",
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new_big.png")),
                Command = this.NewVehicleCommand
            };

            this.actionGroup.Items.Add(newButton);

            // The button is kept in a field so VehicleListOnCollectionChanged and
            // OnCollectionViewCurrentChanged can switch IsEnabled directly.
            this.releaseButton = new RibbonButton
            {
                Label = "Freigeben",
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/release_big.png")),
                Command = this.ReleaseVehicleCommand
            };

            this.actionGroup.Items.Add(this.releaseButton);
        }

        /// <summary>
        /// Activate this instance.
        /// </summary>
        public override void Activate()
        {
            // The early return keeps the handlers below from being attached again on a repeated
            // activation while isActivated is set.
            if (this.isActivated)
            {
                return;
            }

            base.Activate();

            // This is the shared cached vehicle list, so other views see the same items and
            // current position.
            this.VehicleList = GlobalRepositoryCache.VehicleViewModel;
            this.VehicleList.CollectionChanged += this.VehicleListOnCollectionChanged;
            this.VehicleList.CollectionView.CurrentChanged += this.OnCollectionViewCurrentChanged;
            // CanExecute depends on VehicleList, which was null until this point.
            this.ReleaseVehicleCommand.RefreshCanExecute();
        }

        /// <summary>
        /// Called when [collection view current changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnCollectionViewCurrentChanged(object sender, EventArgs eventArgs)
        {
            this.releaseButton.IsEnabled = this.VehicleList.Current != null && this.VehicleList.Count > 0;
            this.ReleaseVehicleCommand.RefreshCanExecute();
        }

        /// <summary>
        /// Vehicles the list on collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="notifyCollectionChangedEventArgs">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void VehicleListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // IsEnabled is set here in addition to the command's CanExecute, and it needs both a
            // current vehicle and a non-empty list.
            this.releaseButton.IsEnabled = this.VehicleList.Current != null && this.VehicleList.Count > 0;
        }

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        protected override void Refresh()
        {
            this.Service.GetList(true);
        }
    }
}
