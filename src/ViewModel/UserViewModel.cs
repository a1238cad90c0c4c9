/*
 * Wraps a User model for display and editing, passing name, password, rights and the
 * password-change flag through to the model. When the global auto-save setting is on and the model
 * reports itself dirty, each change is saved at once through a lazily fetched UserService. Symbol
 * and visibility properties are derived from the user's rights and from the logged-in user's
 * rights, and a handler on the Rights collection re-raises all properties whenever that collection
 * changes. A linked VehicleViewModel supplies the alertable-state text shown beside the user's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using System.Windows.Media;

    using QUAREFEN.Funkspiel.Client.Services;
    using QUAREFEN.Funkspiel.Common;
    using QUAREFEN.Funkspiel.DataAccess;
    using QUAREFEN.Funkspiel.Model;
    using QUAREFEN.Funkspiel.Properties;
    using QUAREFEN.Repository;
    using QUAREFEN.Workspace;
    using QUAREFEN.Workspace.ViewModel;

    /// <summary>
    /// UserViewModel for GUI-Display
    /// </summary>
    [DebuggerDisplay("UserViewModel: {Name}")]
    internal class UserViewModel : RepositoryItemViewModel<User>
    {
        /// <summary>
        /// The password writable
        /// </summary>
        private bool passwordWritable;

        /// <summary>
        /// Backing variable for Service
        /// </summary>
        private UserService _NOTUSE_Service;

        /// <summary>
        /// Set only through Vehicle, which moves the PropertyChanged subscription from the old
        /// vehicle to the new one.
        /// </summary>
        private VehicleViewModel _NOTUSE_Vehicle;

        /// <summary>
        /// Holds the text built by Vehicle_PropertyChanged; null or empty means the name is shown
        /// without a suffix.
        /// </summary>
        private string _NOTUSE_AlertableState;

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public override User Model
        {
            get => base.Model;

            set
            {
                // Unhooks the old model's Rights collection before replacing it, so rights changes
                // on a model that is no longer shown do not refresh this view model; the new model
                // is hooked after assignment, and a null model is left unhooked.
                if (base.Model != null)
                {
                    base.Model.Rights.CollectionChanged -= this.Rights_CollectionChanged;
                }

                base.Model = value;
                if (base.Model != null)
                {
                    base.Model.Rights.CollectionChanged += this.Rights_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id
        {
            get => this.Model.Id;
            set => this.Model.Id = value;
        }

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

                // The save runs only when Configuration.AutoSave is on and the model has marked
                // itself dirty; otherwise the change stays in the model until Save is called.
                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Written straight into the model; ResetPassword uses this setter with an empty string, so
        /// a reset is saved the same way as a typed password.
        /// </summary>
        public string Password
        {
            get => this.Model.Password;
            set
            {
                this.Model.Password = value;
                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Typed as object because the setter takes a KeyValuePair of Right and bool: true adds the
        /// right if it is absent, false removes it, and any other value is ignored without saving.
        /// The getter returns the model's rights collection itself.
        /// </summary>
        public object Rights
        {
            get => this.Model.Rights;

            set
            {
                if (value is KeyValuePair<Right, bool> rightPair)
                {
                    if (!rightPair.Value)
                    {
                        this.Model.Rights.Remove(rightPair.Key);
                    }
                    else if (!this.Model.Rights.Contains(rightPair.Key))
                    {
                        this.Model.Rights.Add(rightPair.Key);
                    }

                    if (this.AutoSave && this.Model.IsDirty)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Yields the first symbol string when the user holds none of the six listed management
        /// rights or when the current login may not edit this user, and the second otherwise; for
        /// example, a user with only MapModification, viewed by a login allowed to edit, gets the
        /// second.
        /// </summary>
        public string LstRightSymbol => !(this.Model.Rights.Contains(Right.BattleCodeModification) || this.Model.Rights.Contains(Right.MapModification) || this.Model.Rights.Contains(Right.HydrantAdd) || this.Model.Rights.Contains(Right.HardwareManager) || this.Model.Rights.Contains(Right.ConnectionManager) || this.Model.Rights.Contains(Right.UserManager)) || !this.IsEditUserEnabled ? "û" : "ü";

        public string HardwareMelderRightSymbol => this.GetRightSymbol(Right.MelderHardware);

        public string HardwareGeberRightSymbol => this.GetRightSymbol(Right.GeberHardware);

        public string MapRightSymbol => this.GetRightSymbol(Right.MapView);

        public bool HaveToChangePassword
        {
            get => this.Model.HaveToChangePassword;

            set
            {
                // Returns early on an unchanged value, so rebinding the same flag never triggers a
                // save.
                if (this.Model.HaveToChangePassword == value)
                {
                    return;
                }

                this.Model.HaveToChangePassword = value;

                if (this.AutoSave && this.Model.IsDirty)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [password writable].
        /// </summary>
        /// <value>
        /// <c>true</c> if [password writable]; otherwise, <c>false</c>.
        /// </value>
        public bool PasswordWriteable
        {
            get => this.passwordWritable;

            // Private, so only ResetPassword makes the password writable; change notification is
            // raised only when the value actually flips.
            private set
            {
                if (this.passwordWritable == value)
                {
                    return;
                }

                this.passwordWritable = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the visibility of Delete-Button 
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility DeleteButtonVisibility => (this.Name != null && this.Name.Equals("admin01", StringComparison.OrdinalIgnoreCase)) || this.Model.Rights.Contains(Right.General) ? Visibility.Collapsed : Visibility.Visible;

        public Command ResetPasswordCommand
        {
            get
            {
                // Each read returns a new Command instance wrapping ResetPassword, with no
                // can-execute condition.
                return new Command(
                    (param) =>
                    {
                        this.ResetPassword();
                    });
            }
        }

        public bool IsEditUserEnabled
        {
            get
            {
                // Fetches the logged-in user on every read. A user holding Right.General can be
                // edited only by a login that also holds General, while users without it can be
                // edited by anyone; for example, a General target viewed by a login without
                // General gives false, so every right symbol shows as not granted.
                var user = ServiceFactory.Get<AuthenticationService>().Authentication.User;
                return !this.Model.Rights.Contains(Right.General) || user.Rights.Contains(Right.General);
            }
        }

        public DateTime LastLogin => this.Model.LastLogin;

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        protected UserService Service => this._NOTUSE_Service ?? (this._NOTUSE_Service = ServiceFactory.Get<UserService>());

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
                // A new BitmapImage is created on each read; Model_PropertyChanged re-raises Icon
                // when ChangeState changes, so the binding picks up the new image.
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

        /// <summary>
        /// Read from configuration on every access, so a changed setting applies to the next edit
        /// without recreating the view model.
        /// </summary>
        public bool AutoSave => Configuration.AutoSave;

        /// <summary>
        /// Green when the model reports the user online, red otherwise.
        /// </summary>
        public Brush IsOnline => this.Model.IsOnline ? Brushes.Green : Brushes.Red;

        public VehicleViewModel Vehicle
        {
            get => this._NOTUSE_Vehicle;
            set
            {
                // Skips the same instance, so the handler is never attached twice to one vehicle.
                if (this._NOTUSE_Vehicle == value)
                {
                    return;
                }

                if (this._NOTUSE_Vehicle != null)
                {
                    this._NOTUSE_Vehicle.PropertyChanged -= this.Vehicle_PropertyChanged;
                }

                this._NOTUSE_Vehicle = value;

                if (this._NOTUSE_Vehicle != null)
                {
                    this._NOTUSE_Vehicle.PropertyChanged += this.Vehicle_PropertyChanged;
                }
            }
        }

        public string AlertableState
        {
            get => this._NOTUSE_AlertableState;
            set
            {
                if (this._NOTUSE_AlertableState == value)
                {
                    return;
                }

                this._NOTUSE_AlertableState = value;
                // AlertableName is raised as well because it is computed from this value and has
                // no setter of its own.
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(this.AlertableName));
            }
        }

        /// <summary>
        /// Example: Name "U1" with state "Status 6 nicht alarmierbar" gives "U1 (Status 6 nicht
        /// alarmierbar)"; a null or empty state gives just "U1".
        /// </summary>
        public string AlertableName => string.IsNullOrEmpty(this.AlertableState) ? this.Name : $"{this.Name} ({this.AlertableState})";

        public UserViewModel()
        {
        }

        public UserViewModel(User model)
            : base(model)
        {
        }

        private void Vehicle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the vehicle's State is handled; all other vehicle properties are
            // ignored.
            switch (e.PropertyName)
            {
                case nameof(this.Vehicle.State):
                    var stateInstance = this.Vehicle.StateInstance;
                    // StateInstance returns null for an unknown state name, so an unknown state
                    // clears the text just as an alertable state does.
                    if (stateInstance != null && stateInstance.SpecialFunction.Key == SpecialFunction.NotAlertable)
                    {
                        this.AlertableState = $"Status {this.Vehicle.State} nicht alarmierbar";
                    }
                    else
                    {
                        this.AlertableState = string.Empty;
                    }

                    break;
            }
        }

        private void ResetPassword()
        {
            // Makes the password field writable before clearing it; the empty password then goes
            // through the Password setter and is auto-saved if the model became dirty.
            this.PasswordWriteable = true;
            this.Password = string.Empty;
        }

        /// <summary>
        /// Deletes the entity from database.
        /// </summary>
        public override void Delete()
        {
            // The base delete runs first; the service delete follows only under auto-save,
            // otherwise only the base deletion runs.
            base.Delete();
            if (this.AutoSave)
            {
                this.Service.Delete(this.Model);
            }
        }

        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs before the null check, so a null argument reaches the base
            // implementation first.
            base.Model_PropertyChanged(sender, e);

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Maps model property names to the view-model properties derived from them, so the
            // bindings on those values refresh; unmatched names are left to the base handler.
            switch (e.PropertyName)
            {
                case nameof(User.GeberVisibility):
                    this.OnPropertyChanged("GeberVisibilitySymbol");
                    break;
                case nameof(User.LeitstelleVisibility):
                    this.OnPropertyChanged("LeitstelleVisibilitySymbol");
                    this.OnPropertyChanged("LeitstelleRightVisibility");
                    break;
                case nameof(User.MelderVisibility):
                    this.OnPropertyChanged("MelderVisibilitySymbol");
                    break;
                case nameof(User.ChangeState):
                    this.OnPropertyChanged(nameof(this.Icon));
                    break;
            }
        }

        private bool GetRight(Right right)
        {
            // Same test as GetRightSymbol but returned as a bool: a right counts only if the user
            // holds it and the current login may edit this user.
            return this.Model.Rights.Contains(right) && this.IsEditUserEnabled;
        }

        private void SetRight(Right right, bool value)
        {
            // Add and remove run under the model's RightsMutex, and a right is added only when
            // absent, so the list holds each right at most once; the save runs after the lock is
            // released.
            lock (this.Model.RightsMutex)
            {
                if (value && !this.Model.Rights.Contains(right))
                {
                    this.Model.Rights.Add(right);
                }
                else if (!value)
                {
                    this.Model.Rights.Remove(right);
                }
            }

            if (this.AutoSave && this.Model.IsDirty)
            {
                this.Save();
            }
        }

        private string GetRightSymbol(Right right)
        {
            // Gives the second symbol string only when the right is held and editing is enabled;
            // for example, MapView held by a General user viewed by a login without General gives
            // the first.
            return this.Model.Rights.Contains(right) && this.IsEditUserEnabled ? "ü" : "û";
        }

        private Visibility GetRightVisibility(Right right)
        {
            // Unlike the symbol methods, visibility depends only on the user's own rights, not on
            // who is logged in.
            return this.Model.Rights.Contains(right) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Rights_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset of Rights re-raises every property, including changes not
            // made through the Rights setter, since the right symbols and the delete button follow
            // the rights.
            this.OnPropertyChanged(propertyName: string.Empty);
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save() => this.Service.Save(this.Model);
    }
}
