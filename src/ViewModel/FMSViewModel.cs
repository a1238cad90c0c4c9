/*
 * Lets the logged-in user take a vehicle and send status keys for it. The constructor starts
 * Initialize on a background task, which takes the vehicle and sound repositories from the global
 * cache and blocks until the vehicle service has loaded its list, keeping IsLoading true
 * meanwhile. Choosing CurrentVehicle clears its states, stamps the user's id and subscribes to its
 * changes. SetKey then writes the pressed key as State, saves, broadcasts the change and plays the
 * key sound. The change handler and Logout share one lock, and Close logs out, which releases the
 * vehicle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;

using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class FMSViewModel : WorkspaceViewModel, ICloseableView
    {
        #region Properties

        #region IsLoading

        private bool _NOTUSE_IsLoading = false;

        public bool IsLoading
        {
            get
            {
                return _NOTUSE_IsLoading;
            }
            set
            {
                if (_NOTUSE_IsLoading == value)
                {
                    return;
                }

                _NOTUSE_IsLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        #endregion IsLoading

        public ConfigurationService ConfigurationService
        {
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        #region ChooseVehicleVisibility

        /// <summary>
        /// This has no field of its own, so the CurrentVehicle setter raises its change.
        /// </summary>
        public Visibility ChooseVehicleVisibility
        {
            get
            {
                if (CurrentVehicle == null)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        #endregion ChooseVehicleVisibility

        #region ViewModels

        #region CurrentVehicle

        private VehicleViewModel _NOTUSE_CurrentVehicle = null;

        public VehicleViewModel CurrentVehicle
        {
            get
            {
                return _NOTUSE_CurrentVehicle;
            }
            set
            {
                if (_NOTUSE_CurrentVehicle == value)
                {
                    return;
                }

                // The old vehicle is unsubscribed first, so changes to a vehicle the user has left
                // no longer reach the handler.
                if (_NOTUSE_CurrentVehicle != null)
                {
                    _NOTUSE_CurrentVehicle.PropertyChanged -= CurrentVehicle_PropertyChanged;
                }

                _NOTUSE_CurrentVehicle = value;

                if (value != null)
                {
                    // Both states start empty for the new user, so only a later non-empty
                    // LeitstellenState plays the state sound.
                    value.State = string.Empty;
                    value.LeitstellenState = string.Empty;

                    var authenticationService = ServiceFactory.Get<AuthenticationService>();
                    // The id is written with the invariant culture so its text does not depend on
                    // the UI culture.
                    value.UserId = authenticationService.Authentication.User.Id.ToString(CultureInfo.InvariantCulture);

                    // Subscribing only after the assignments above keeps the handler from reacting
                    // to this user's own UserId.
                    value.PropertyChanged += CurrentVehicle_PropertyChanged;
                }

                // ChooseVehicleVisibility and PadIsEnabled are computed from CurrentVehicle, so
                // their changes are raised here as well.
                OnPropertyChanged("ChooseVehicleVisibility");
                OnPropertyChanged("PadIsEnabled");
                OnPropertyChanged("CurrentVehicle");
            }
        }

        #endregion CurrentVehicle

        #region Vehicles

        private VehicleRepositoryViewModel _NOTUSE_Vehicles = null;

        public VehicleRepositoryViewModel Vehicles
        {
            get
            {
                return _NOTUSE_Vehicles;
            }
            set
            {
                if (_NOTUSE_Vehicles == value)
                {
                    return;
                }

                _NOTUSE_Vehicles = value;
                OnPropertyChanged("Vehicles");
            }
        }

        #endregion Vehicles

        #region Services

        #region Service

        private VehicleService _NOTUSE_Service = null;

        /// <summary>
        /// Fetched from ServiceFactory on first use and kept afterwards.
        /// </summary>
        protected VehicleService Service
        {
            get
            {
                if (_NOTUSE_Service == null)
                {
                    _NOTUSE_Service = ServiceFactory.Get<VehicleService>();
                }

                return _NOTUSE_Service;
            }
        }

        #endregion Service

        #endregion Services

        #endregion ViewModels

        public bool PadIsEnabled
        {
            get
            {
                return CurrentVehicle != null;
            }
        }

        #region Commands

        #region KeyCommand

        public Command KeyCommand { get; private set; }

        #endregion KeyCommand

        #region LogoutCommand

        /// <summary>
        /// Each read builds a new Command that wraps Logout.
        /// </summary>
        public Command LogoutCommand
        {
            get { return new Command((param) => Logout()); }
        }

        #endregion LogoutCommand

        #endregion Commands

        #region Sound

        #region AllSounds

        public AudioFileRepositoryViewModel AllSounds { get; private set; }

        #endregion AllSounds

        #region KeySound

        private AudioFileViewModel _NOTUSE_KeySound = null;

        /// <summary>
        /// Looked up once by the name stored under ConfigurationKey.KeySound and then cached;
        /// AllSounds must already be set by Initialize at the first read.
        /// </summary>
        public AudioFileViewModel KeySound
        {
            get
            {
                if (_NOTUSE_KeySound == null)
                {
                    string name = this.ConfigurationService.Get(ConfigurationKey.KeySound);
                    _NOTUSE_KeySound = AllSounds[name];
                }
                return _NOTUSE_KeySound;
            }
        }

        #endregion KeySound

        #region StateSound

        private AudioFileViewModel _NOTUSE_StateSound = null;

        /// <summary>
        /// Resolved like KeySound, from the name stored under ConfigurationKey.StateSound.
        /// </summary>
        public AudioFileViewModel StateSound
        {
            get
            {
                if (_NOTUSE_StateSound == null)
                {
                    string name = this.ConfigurationService.Get(ConfigurationKey.StateSound);
                    _NOTUSE_StateSound = AllSounds[name];
                }
                return _NOTUSE_StateSound;
            }
        }

        #endregion StateSound

        #endregion Sound

        #endregion Properties

        #region Constructors

        public FMSViewModel()
        {
            DisplayName = "FMS-Geber - brariZo";
            KeyCommand = new Command(SetKey);

            // Initialize runs off the UI thread because it blocks on the vehicle list, so the
            // constructor returns before loading finishes.
            Task.Factory.StartNew(Initialize);
        }

        private void Initialize()
        {
            IsLoading = true;
            var service = ServiceFactory.Get<VehicleService>();

            // get main data
            Vehicles = GlobalRepositoryCache.VehicleViewModel;
            AllSounds = GlobalRepositoryCache.AudioFilesViewModel;

            // Blocks this task until the vehicle service signals that its list is loaded; only
            // then is IsLoading cleared.
            service.WaitForListLoaded.WaitOne();
            IsLoading = false;
        }

        #endregion Constructors

        #region Commands

        /// <summary>
        /// Needs a CurrentVehicle, and the pad is enabled only while one is chosen. The parameter's
        /// text becomes State. LeitstellenState is cleared, and that empty value plays no state
        /// sound.
        /// </summary>
        private void SetKey(object obj)
        {
            CurrentVehicle.State = obj.ToString();
            CurrentVehicle.LeitstellenState = "";

            // The model is saved here only when the vehicle's AutoSave is off.
            if (!CurrentVehicle.AutoSave)
            {
                this.Service.Save(CurrentVehicle.Model);
            }

            // Announces a Replace of the vehicle's model limited to the State property, so other
            // listeners of the vehicle service see the new key.
            this.Service.OnCollectionChanged(new CollectionChangedInfo(Guid.Empty, NotifyCollectionChangedAction.Replace, CurrentVehicle.Model, new List<string> { "State" }), GenericServiceType.Vehicle);

            KeySound.Play();
        }

        #endregion Commands

        #region Methods

        /// <summary>
        /// Shared by Logout and the change handler so that a logout and an incoming change never
        /// run at the same time on CurrentVehicle.
        /// </summary>
        private object currentVehicleMutex = new object();

        private void Logout()
        {
            lock (currentVehicleMutex)
            {
                if (CurrentVehicle == null)
                {
                    return;
                }

                // Kept before Release so the broadcast below still has the model if CurrentVehicle
                // is cleared meanwhile, for instance by the UserId handler. The lock is reentrant,
                // so that handler can still enter on this thread.
                var tempCurrentVehicle = CurrentVehicle;
                CurrentVehicle.Release();
                this.Service.OnCollectionChanged(new CollectionChangedInfo(Guid.Empty, NotifyCollectionChangedAction.Replace, tempCurrentVehicle.Model, new List<string> { "State" }), GenericServiceType.Vehicle);
                // Clearing the selection also unsubscribes the handler and shows the vehicle
                // choice again.
                CurrentVehicle = null;
            }
        }

        private void CurrentVehicle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            lock (currentVehicleMutex)
            {
                if (CurrentVehicle == null)
                {
                    return;
                }

                // On UserId, the selection is dropped once the vehicle's user is no longer the
                // logged-in one. On LeitstellenState, a non-empty value plays the state sound and
                // an empty one stays silent.
                switch (e.PropertyName)
                {
                    case "UserId":
                        var authenticationService = ServiceFactory.Get<AuthenticationService>();
                        if (CurrentVehicle.Model.UserId != authenticationService.Authentication.User.Id)
                        {
                            CurrentVehicle = null;
                        }
                        break;

                    case "LeitstellenState":
                        if (!string.IsNullOrEmpty(CurrentVehicle.LeitstellenState))
                        {
                            StateSound.Play();
                        }
                        break;
                }
            }
        }

        #endregion Methods

        #region ICloseableView implementation

        public void WaitForClose()
        {
            var tempCurrentVehicel = CurrentVehicle;
        }

        /// <summary>
        /// Closing the view logs out, so the vehicle is released and the release is broadcast.
        /// </summary>
        public void Close()
        {
            Logout();
        }

        #endregion ICloseableView implementation
    }
}
