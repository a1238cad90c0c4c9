/*
 * Wraps a Vehicle model for binding, passing name, state, LeitstellenState and the assigned user
 * id through to the model. After a change, it saves through a lazily fetched VehicleService when
 * auto-save is on and the model is dirty. The User property resolves the assigned user from the
 * owning VehicleRepositoryViewModel's AllUsers list and links that user back through its Vehicle
 * property, so the user can show whether the vehicle's state is alertable. Model_PropertyChanged
 * re-raises the derived properties Icon, User and NameManned.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Media.Imaging;

    using QUAREFEN.Funkspiel.Client.Services;
    using QUAREFEN.Funkspiel.Common;
    using QUAREFEN.Funkspiel.DataAccess;
    using QUAREFEN.Funkspiel.Model;
    using QUAREFEN.Repository;
    using QUAREFEN.Workspace;
    using QUAREFEN.Workspace.ViewModel;

    /// <summary>
    /// Creates the VehicleViewModel
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Event kann nicht disposed werden und nur auf Modell geöhrt werden")]
    internal class VehicleViewModel : SortableRepositoryItemViewModel<Vehicle>
    {
        /// <summary>
        /// Backing variable for  Service
        /// </summary>
        private VehicleService _NOTUSE_Service;

        /// <summary>
        /// Cache for the resolved user; the User getter refreshes it whenever its Id no longer
        /// matches Model.UserId.
        /// </summary>
        private UserViewModel _NOTUSE_User;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get => this.Model.Name;

            set
            {
                this.Model.Name = value;

                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Service.Save(this.Model);
                }
            }
        }

        /// <summary>
        /// Example: UserId "" (a model id below zero) gives the bare name, while UserId "7" gives
        /// the name followed by " (Besetzt)".
        /// </summary>
        public string NameManned => this.Name + (string.IsNullOrEmpty(this.UserId) ? string.Empty : " (Besetzt)");

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        /// <remarks>
        /// This Property should be used by WPF DataBindings. For internal usage use StateInstance
        /// <seealso cref="StateInstance"/>
        /// </remarks>
        public string State
        {
            get => this.Model.State;

            set
            {
                this.Model.State = value;

                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Service.Save(this.Model);
                }
            }
        }

        public StateViewModel StateInstance
        {
            get
            {
                // Linear, case-insensitive search by name over the global state cache; returns
                // null when no state matches, including when State is null.
                foreach (var s in GlobalRepositoryCache.StateViewModel)
                {
                    if (s.Name.Equals(this.State, StringComparison.OrdinalIgnoreCase))
                    {
                        return s;
                    }
                }

                return null;
            }
        }

        public string LeitstellenState
        {
            get => this.Model.LeitstellenState;

            set
            {
                // Unlike State, an unchanged value returns early and never saves.
                if (this.Model.LeitstellenState == value)
                {
                    return;
                }

                this.Model.LeitstellenState = value;

                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Service.Save(this.Model);
                }
            }
        }

        /// <summary>
        /// Reads and writes the same model value as LeitstellenState but never triggers a save, so
        /// a change made here stays in the model until something else saves it.
        /// </summary>
        public string DelayedLeitstellenState
        {
            get => this.Model.LeitstellenState;

            set => this.Model.LeitstellenState = value;
        }

        public string UserId
        {
            get
            {
                // Any negative model id, such as -1, is shown as an empty string; zero and
                // positive ids are formatted in the invariant culture.
                return this.Model.UserId < 0 ? string.Empty : this.Model.UserId.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                // Null or empty stores -1 as the no-user value; any other text must be an
                // invariant-culture integer, since int.Parse throws a FormatException for input
                // such as "abc".
                if (string.IsNullOrEmpty(value))
                {
                    this.Model.UserId = -1;
                }
                else
                {
                    this.Model.UserId = int.Parse(value, CultureInfo.InvariantCulture);
                }

                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Service.Save(this.Model);
                }
            }
        }

        public UserViewModel User
        {
            get
            {
                // Resolves again only when nothing is cached or the cached user's Id differs from
                // Model.UserId, so a reassigned vehicle picks up its new user on the next read.
                if (this._NOTUSE_User == null || this._NOTUSE_User.Id != this.Model.UserId)
                {
                    var vehicleRepositoryVm = this.Repository as VehicleRepositoryViewModel;
                    // The lookup needs a positive id, an owning VehicleRepositoryViewModel and a
                    // finished load; otherwise the cache is cleared, so UserId 0 also yields null
                    // even though UserId shows "0".
                    if (this.Model.UserId > 0 && vehicleRepositoryVm != null && !vehicleRepositoryVm.IsLoading)
                    {
                        this._NOTUSE_User = vehicleRepositoryVm.AllUsers.GetById(this.Model.UserId);
                        if (this._NOTUSE_User != null)
                        {
                            // Linking the user back subscribes it to this vehicle's
                            // PropertyChanged, which drives the user's alertable-state text.
                            this._NOTUSE_User.Vehicle = this;
                        }
                    }
                    else
                    {
                        this._NOTUSE_User = null;
                    }
                }

                return this._NOTUSE_User;
            }

            set
            {
                if (this._NOTUSE_User == value)
                {
                    return;
                }

                // A value set here lasts only until the next read finds its Id different from
                // Model.UserId.
                this._NOTUSE_User = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        public VehicleService Service => this._NOTUSE_Service ?? (this._NOTUSE_Service = ServiceFactory.Get<VehicleService>());

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public BitmapImage Icon
        {
            get
            {
                // Built fresh on every read and refreshed by the ChangeState case in
                // Model_PropertyChanged.
                switch (this.Model.ChangeState)
                {
                    case ChangeState.Edited:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/edit.png"));
                    case ChangeState.New:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new.png"));
                    default:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save.png"));
                }
            }
        }

        public bool AutoSave => Configuration.AutoSave;

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleViewModel"/> class.
        /// </summary>
        public VehicleViewModel()
	    {
	    }

        /// <summary>
        /// Releases vehicle.
        /// </summary>
        public void Release()
        {
            // Each assignment goes through its own setter, so with auto-save on up to three
            // separate saves can run; clearing UserId stores -1.
            this.State = string.Empty;
            this.LeitstellenState = string.Empty;
            this.UserId = string.Empty;
        }

        /// <summary>
        /// Deletes the entity from database.
        /// </summary>
        public override void Delete()
        {
            // The base delete runs first; the service delete follows only under auto-save.
            base.Delete();
            if (this.AutoSave)
            {
                this.Service.Delete(this.Model);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Model_PropertyChanged(sender, e);

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // A UserId change refreshes both User and NameManned, while a Name change refreshes
            // only NameManned.
            switch (e.PropertyName)
            {
                case nameof(Vehicle.ChangeState):
                    this.OnPropertyChanged(nameof(this.Icon));
                    break;
                case nameof(Vehicle.UserId):
                    this.OnPropertyChanged(nameof(this.User));
                    this.OnPropertyChanged(nameof(this.NameManned));
                    break;
                case nameof(Vehicle.Name):
                    this.OnPropertyChanged(nameof(this.NameManned));
                    break;
            }
        }
    }
}
