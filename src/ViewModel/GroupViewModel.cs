/*
 * Exposes one group to the view: its name, alert-all flag, member list and an icon for its change
 * state. Edits to the name and the flag write to the model and are saved through GroupService at
 * once when the global AutoSave is on and the model is dirty. Adding a member and deleting the
 * group also save under AutoSave. Assigning Model rebuilds the member list, and a ChangeState
 * change on the model raises Icon. The constructor links AllUsers to the global user cache, which
 * is the source for new members.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;

using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class GroupViewModel : SortableRepositoryItemViewModel<Group>
    {
        #region Service-Singleton

        private GroupService _NOTUSE_Service = null;

        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                // The save runs only if the model reports itself dirty after the assignment.
                Model.Name = value;

                if (AutoSave && Model.IsDirty)
                {
                    Service.Save(Model);
                }
            }
        }

        public bool AlertAll
        {
            get
            {
                return Model.AlertAll;
            }
            set
            {
                Model.AlertAll = value;

                if (AutoSave && Model.IsDirty)
                {
                    Service.Save(Model);
                }
            }
        }

        public UserRepositoryViewModel Users { get; set; }

        public override Group Model
        {
            get
            {
                return base.Model;
            }
            set
            {
                // The base is set first so Initialize builds the member list from the new model.
                base.Model = value;
                Initialize();
            }
        }

        public BitmapImage Icon
        {
            get
            {
                // A new BitmapImage is created on every read, and states not listed fall back to
                // the save icon like Unchanged.
                switch (Model.ChangeState)
                {
                    case ChangeState.Changed:
                        return new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/edit.png"));

                    case ChangeState.Created:
                        return new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/new.png"));

                    case ChangeState.Unchanged:
                    default:
                        return new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/save.png"));

                }
            }
        }

        public bool AutoSave
        {
            // Read from the global configuration on every access, so a change applies to the next
            // edit.
            get { return Funkspiel.Model.Configuration.AutoSave; }
        }

        public GroupService Service
        {
            get
            {
                if (_NOTUSE_Service == null)
                {
                    _NOTUSE_Service = ServiceFactory.Get<GroupService>();
                }
                return _NOTUSE_Service;
            }
        }

        #region AllUsers

        public UserRepositoryViewModel AllUsers { get; set; }

        #region AddUserCommand

        public Command AddUserCommand { get; private set; }

        #endregion AddUserCommand

        #endregion AllUsers

        #endregion

        #region Constructors

        public GroupViewModel()
        {
            AddUserCommand = new Command((param) => AddUser());
            AllUsers = GlobalRepositoryCache.UserViewModel;
        }

        #endregion Constructors

        #region Methods

        private void AddUser()
        {
            // Without a selected user in AllUsers, nothing is added or saved.
            if (AllUsers.Current == null)
            {
                return;
            }

            Model.Users.Add(AllUsers.Current.Model);

            if (AutoSave)
            {
                this.Service.Save(Model);
            }
        }

        /// <summary>
        /// Die Mitgliederliste folgt den Benutzern des Modells.
        /// </summary>
        private void Initialize()
        {
            Users = new UserRepositoryViewModel(Model.Users);
        }

        public override string ToString()
        {
            return Name;
        }

        public override void Delete()
        {
            // The base deletion runs first, and the service delete follows only under AutoSave.
            base.Delete();

            if (AutoSave)
            {
                this.Service.Delete(Model);
            }
        }

        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            #region parameter test

            if (e == null)
            {
                throw new System.ArgumentNullException("e");
            }

            #endregion parameter test

            base.Model_PropertyChanged(sender, e);

            // Icon is derived from ChangeState, so its change is raised along with it.
            if (e.PropertyName == "ChangeState")
            {
                OnPropertyChanged("Icon");
            }
        }

        #endregion Methods

        private delegate void InitializeUserListDelegate();
    }
}
