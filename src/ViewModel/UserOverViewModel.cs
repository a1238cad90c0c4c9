/*
 * Ribbon tab for the users held in the shared repository cache, with a button that appends an
 * empty user. Activation links UserList to GlobalRepositoryCache.UserViewModel once. Adding a user
 * gives the new entry an id from the service and saves it at once when AutoSave is on, while Save
 * stores the whole repository.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Workspace.ViewModel;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class UserOverViewModel : HyperCacheRibbonTabViewModel<UserService>
    {
        /// <summary>
        /// Gets the user list viewmodel.
        /// </summary>
        public UserRepositoryViewModel UserList { get; private set; }

        /// <summary>
        /// Gets the new command.
        /// </summary>
        public Command NewUserCommand { get; private set; }

        /// <summary>
        /// Creates a new instance of <see cref="UserOverViewModel"/>.
        /// </summary>
        public UserOverViewModel()
            : base()
        {
            DisplayName = "Benutzer";

            NewUserCommand = new Command((param) => { AddEmpty(); });
        }

        protected override void InitializeTab()
        {
            // The base InitializeTab must run first, because it provides the actionGroup the
            // button is added to.
            base.InitializeTab();

            RibbonButton btnNewUsers = new RibbonButton();
            btnNewUsers.Label = "Neuer Benutzer";
            btnNewUsers.LargeImageSource = new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
            btnNewUsers.Command = NewUserCommand;
            actionGroup.Items.Add(btnNewUsers);
        }

        public override void Activate()
        {
            // Returns early when already activated, so the base activation and the list lookup are
            // not repeated.
            if (isActivated) { return; }

            base.Activate();

            if (UserList == null)
            {
                UserList = GlobalRepositoryCache.UserViewModel;
            }
        }

        private void AddEmpty()
        {
            // Acts only when the list's model is a UserRepository; otherwise the command does
            // nothing.
            if (UserList.Model is UserRepository repo)
            {
                var signal = repo.AddEmpty();
                signal.Id = Service.GetNewId();

                if (AutoSave)
                {
                    Service.Save(signal);
                }
            }
        }

        protected override void Save()
        {
            base.Save();
            // Runs the base save first, then stores the repository through the service when the
            // list's model is a UserRepository.
            if (UserList.Model is UserRepository repo)
            {
                Service.Save(repo);
            }
        }

        protected override void Refresh()
        {
            // Reloads the list through the service; the returned value is not used here.
            Service.GetList(true);
        }
    }
}
