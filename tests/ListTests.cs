using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Funkspiel.ViewModel;
using QUAREFEN.Repository;
using QUAREFEN.Stubs;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
#pragma warning disable 612
    /// <summary>
    /// The lists of the Benutzer, Fahrzeuge, Stichwörter, Schleifen and Einsätze tabs through
    /// GlobalRepositoryCache and the item view models. The tab view models themselves derive from
    /// LstWindowWorkspaceViewModel (a RibbonTab field) and cannot load under Mono, so their AddEmpty
    /// and Save lines are repeated here as they stand.
    /// </summary>
    public class ListTests : IDisposable
    {
        /// <summary>
        /// If a list has not loaded within ten seconds, the constructor's assertion fails instead
        /// of the test hanging.
        /// </summary>
        private static readonly TimeSpan LoadTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The services fill their lists on a pool thread (there is no dispatcher under test), so each list is
        /// loaded before the cache wraps it in a view model.
        /// </summary>
        public ListTests()
        {
            TestEnvironment.Init();
            WaitForList(ServiceFactory.Get<UserService>());
            WaitForList(ServiceFactory.Get<VehicleService>());
            WaitForList(ServiceFactory.Get<KeywordService>());
            WaitForList(ServiceFactory.Get<GroupService>());
            WaitForList(ServiceFactory.Get<MissionService>());
        }

        /// <summary>
        /// AutoSave is shared state: it is on again after every test, as it is by default.
        /// </summary>
        public void Dispose()
        {
            Configuration.AutoSave = true;
        }

        [Theory]
        [InlineData(GenericServiceType.User)]
        [InlineData(GenericServiceType.Vehicle)]
        [InlineData(GenericServiceType.Keyword)]
        [InlineData(GenericServiceType.Group)]
        public void NewItemAppearsInTheCachedListAndItsEditAndDeleteReachTheServer(GenericServiceType type)
        {
            // A fresh name on each run keeps this entity's value apart from any value that earlier
            // tests left on the shared server.
            var name = "new-" + Guid.NewGuid().ToString("N");
            switch (type)
            {
                case GenericServiceType.User:
                    AddEditDelete(ServiceFactory.Get<UserService>(), GlobalRepositoryCache.UserViewModel, type, r => r.AddEmpty(), vm => vm.Name = name);
                    break;
                case GenericServiceType.Vehicle:
                    AddEditDelete(ServiceFactory.Get<VehicleService>(), GlobalRepositoryCache.VehicleViewModel, type, r => r.AddEmpty(), vm => vm.Name = name);
                    break;
                case GenericServiceType.Keyword:
                    // Keywords are edited through Value; the other three types are edited through
                    // Name.
                    AddEditDelete(ServiceFactory.Get<KeywordService>(), GlobalRepositoryCache.KeywordViewModel, type, r => r.AddEmpty(), vm => vm.Value = name);
                    break;
                case GenericServiceType.Group:
                    AddEditDelete(ServiceFactory.Get<GroupService>(), GlobalRepositoryCache.GroupViewModel, type, r => r.AddEmpty(), vm => vm.Name = name);
                    break;
            }
        }

        [Fact]
        public void WithoutAutoSaveEditsAndDeletesWaitForTheListSave()
        {
            var service = ServiceFactory.Get<KeywordService>();
            var list = GlobalRepositoryCache.KeywordViewModel;
            // The list's Model is cast to the concrete repository type that AddEmpty expects.
            var repository = (KeywordRepository)list.Model;

            // This one is added while AutoSave is still on, so AddEmpty saves it to the server at
            // once; the second is added after AutoSave is off and stays local.
            var stored = AddEmpty(service, repository, r => r.AddEmpty());
            Configuration.AutoSave = false;
            var added = AddEmpty(service, repository, r => r.AddEmpty());
            // With AutoSave off, neither the edit of the unsaved entity nor the delete of the
            // stored one is expected to reach the server, so no notice comes back, while the
            // delete still removes the item from the cached list.
            List<NotifyCollectionChangedAction> notices = Notices(service, added, () =>
            {
                list.GetById(added.Id).Value = "unsaved";
                list.GetById(stored.Id).Delete();
            });

            Assert.Empty(notices);
            Assert.Null(list.GetById(stored.Id));
            Assert.Contains(stored, GameServer.Instance.GetList(GenericServiceType.Keyword));
            Assert.DoesNotContain(added, GameServer.Instance.GetList(GenericServiceType.Keyword));

            // Saving the whole repository sends both pending changes: the deleted entity leaves
            // the server list, the added one appears and is no longer dirty.
            service.Save(repository);

            Assert.DoesNotContain(stored, GameServer.Instance.GetList(GenericServiceType.Keyword));
            Assert.Contains(added, GameServer.Instance.GetList(GenericServiceType.Keyword));
            Assert.False(added.IsDirty);
        }

        [Fact]
        public void RightsToggledThroughTheCheckBoxValueReachTheUserAndTheServer()
        {
            var user = TestEnvironment.AddUser("secret");
            var service = ServiceFactory.Get<UserService>();
            var userViewModel = GlobalRepositoryCache.UserViewModel.GetById(user.Id);

            // Rights takes a pair of right and state; switching MapView on is expected to send
            // exactly one notice.
            Assert.Single(Notices(service, user, () => userViewModel.Rights = new KeyValuePair<Right, bool>(Right.MapView, true)));
            // Setting the same right on again and then setting null are expected to send nothing,
            // and the user still holds exactly MapView.
            Assert.Empty(Notices(service, user, () =>
            {
                userViewModel.Rights = new KeyValuePair<Right, bool>(Right.MapView, true);
                userViewModel.Rights = null;
            }));
            Assert.Equal(new[] { Right.MapView }, user.Rights.ToArray());

            // Switching the right off sends one notice and leaves the user's rights empty.
            Assert.Single(Notices(service, user, () => userViewModel.Rights = new KeyValuePair<Right, bool>(Right.MapView, false)));
            Assert.Empty(user.Rights);
        }

        [Fact]
        public void VehicleFindsItsUserThroughAllUsersAndReleaseClearsIt()
        {
            var user = TestEnvironment.AddUser("secret");
            var users = GlobalRepositoryCache.UserViewModel;
            var service = ServiceFactory.Get<VehicleService>();
            var vehicles = GlobalRepositoryCache.VehicleViewModel;
            var vehicle = AddEmpty(service, (VehicleRepository)vehicles.Model, r => r.AddEmpty());
            var vehicleViewModel = vehicles.GetById(vehicle.Id);
            // State and UserId are set as the view model's text inputs, with the user's id written
            // as a string.
            vehicleViewModel.State = "3";
            vehicleViewModel.UserId = user.Id.ToString();

            // The vehicle view model resolves its user among the cached user view models, and the
            // link is checked in both directions.
            Assert.Same(users.GetById(user.Id), vehicleViewModel.User);
            Assert.Same(vehicleViewModel, vehicleViewModel.User.Vehicle);

            // Release must send at least one change and reset the entity to UserId -1 and an empty
            // state, with nothing left dirty.
            Assert.NotEmpty(Notices(service, vehicle, vehicleViewModel.Release));
            Assert.Null(vehicleViewModel.User);
            Assert.Equal(-1, vehicle.UserId);
            Assert.Equal(string.Empty, vehicle.State);
            Assert.False(vehicle.IsDirty);
        }

        [Fact]
        public void GroupTakesTheUserChosenInAllUsers()
        {
            var user = TestEnvironment.AddUser("secret");
            var service = ServiceFactory.Get<GroupService>();
            var groups = GlobalRepositoryCache.GroupViewModel;
            var group = AddEmpty(service, (GroupRepository)groups.Model, r => r.AddEmpty());
            var groupViewModel = groups.GetById(group.Id);

            // With nothing chosen in AllUsers, the add command is expected to change nothing and
            // send nothing.
            groupViewModel.AllUsers.Current = null;
            Assert.Empty(Notices(service, group, () => groupViewModel.AddUserCommand.Execute(null)));
            Assert.Empty(group.Users);

            // After the user is chosen, running the command again adds it with one notice, and the
            // group's user view model wraps the same user object.
            groupViewModel.AllUsers.Current = groupViewModel.AllUsers.GetById(user.Id);
            Assert.Single(Notices(service, group, () => groupViewModel.AddUserCommand.Execute(null)));
            Assert.Same(user, groupViewModel.Users.Single().Model);
        }

        /// <summary>
        /// The three rows: without a package nothing is saved even with AutoSave; with a package
        /// and AutoSave the mission reaches the server; with a package but AutoSave off it does
        /// not.
        /// </summary>
        [Theory]
        [InlineData(false, true, false)]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        public void MissionTakesTheChosenUserAndSavesOnlyWithAutoSaveAndThePackage(bool paid, bool autoSave, bool saved)
        {
            try
            {
                if (paid)
                {
                    // The package set here is expected to switch mission saving on; the assertion
                    // below checks that against paid.
                    BillingServer.Instance.SetPackage(new Package("package-" + Guid.NewGuid().ToString("N"), 10, string.Empty, 0, false, false, false, Package.UpdateTypes.None, true, false, false));
                }

                var dispatcher = TestEnvironment.LogIn(Right.General);
                Configuration.AutoSave = autoSave;
                Assert.Equal(paid, PackageHelper.IsSaveMissionsEnabled);
                var users = GlobalRepositoryCache.UserViewModel;
                var service = ServiceFactory.Get<MissionService>();
                // The mission is created directly on the service's list, under the logged-in
                // user's name, and not through a tab.
                var mission = service.GetList(false).AddEmpty(ServiceFactory.Get<AuthenticationService>().Credentials.User.Name);
                // The view model is built by hand, with the cached users as its choices.
                var missionViewModel = new MissionViewModel { Model = mission, AllUsers = users };

                // AddUserCommand takes whatever user is current in the shared user list, so the
                // dispatcher is chosen there first.
                users.Current = users.GetById(dispatcher.Id);
                missionViewModel.AddUserCommand.Execute(null);

                Assert.Equal(dispatcher.Id, missionViewModel.Users.Single().Model.Id);
                Assert.Equal(saved, GameServer.Instance.GetList(GenericServiceType.Mission).Contains(mission));
            }
            finally
            {
                BillingServer.Instance.SetPackage(null);
            }
        }

        [Fact]
        public void FileSpaceFiguresFollowTheFileStoreInKilobytes()
        {
            // The quota is kept so that the finally block can restore it for later tests.
            var availableSpace = GameServer.Instance.AvailableSpace;
            try
            {
                var files = GlobalRepositoryCache.FileInfoViewModel;
                // Figures are in kilobytes: 8 * 1024 * 1024 bytes of space become 8192, and an
                // empty store has all of it free.
                files.Model = new FileInfoRepository { AvailableSpace = 8 * 1024 * 1024 };
                Assert.Equal(0, files.UsedSpace);
                Assert.Equal(8 * 1024, files.FreeSpace);

                GameServer.Instance.AvailableSpace = 8 * 1024 * 1024;
                GameServer.Instance.AddFile("file-" + Guid.NewGuid().ToString("N") + ".wav", new byte[2048]);
                // used is the server's whole UsedSpace divided by 1024, not only this file's 2048
                // bytes, so any files already stored are counted as well.
                var used = GameServer.Instance.UsedSpace / 1024;

                // The file list is fetched fresh from the synchronizer so that its figures come
                // from the server.
                files.Model = ServiceFactory.Get<SynchronizerService>().GetFiles();

                Assert.Equal(used, files.UsedSpace);
                Assert.Equal(8 * 1024, files.AvailableSpace);
                Assert.Equal(8 * 1024 - used, files.FreeSpace);
                Assert.Equal(used * 100 / (8 * 1024), files.UsedSpacePercent, 6);
            }
            finally
            {
                GameServer.Instance.AvailableSpace = availableSpace;
            }
        }

        /// <summary>
        /// The tab's AddEmpty: a new entity from the repository, an id from the service, saved at once with AutoSave.
        /// </summary>
        private static TEntity AddEmpty<TEntity, TRepository>(GenericService<TEntity, TRepository> service, TRepository repository, Func<TRepository, TEntity> addEmpty)
            where TEntity : EntityBase
            where TRepository : EntityRepository<TEntity>, new()
        {
            var entity = addEmpty(repository);
            // The id is taken from the service before any save, so the entity is saved under that
            // id, and later found by it.
            entity.Id = service.GetNewId();
            if (Configuration.AutoSave)
            {
                service.Save(entity);
            }

            return entity;
        }

        private static void AddEditDelete<TEntity, TRepository, TViewModel>(GenericService<TEntity, TRepository> service, EntityRepositoryViewModel<TEntity, TViewModel> list, GenericServiceType type, Func<TRepository, TEntity> addEmpty, Action<TViewModel> edit)
            where TEntity : EntityBase
            where TRepository : EntityRepository<TEntity>, new()
            where TViewModel : RepositoryItemViewModel<TEntity>, new()
        {
            var entity = AddEmpty(service, (TRepository)list.Model, addEmpty);

            // Single checks that the new entity shows up exactly once among the cached list's item
            // view models.
            var viewModel = list.Single(item => item.Model == entity);

            // With AutoSave on, one edit is expected to reach the server and come back as exactly
            // one notice.
            Assert.Single(Notices(service, entity, () => edit(viewModel)));

            // Delete must remove the item from the cached list and, with AutoSave on, also from
            // the server's list.
            viewModel.Delete();
            Assert.DoesNotContain(viewModel, list);
            Assert.DoesNotContain(entity, GameServer.Instance.GetList(type));
        }

        private static void WaitForList<TEntity, TRepository>(GenericService<TEntity, TRepository> service)
            where TEntity : EntityBase
            where TRepository : EntityRepository<TEntity>, new()
        {
            // GetList(false) starts the load on a pool thread; the test then waits on the
            // service's WaitForListLoaded handle for up to LoadTimeout.
            service.GetList(false);
            Assert.True(service.WaitForListLoaded.WaitOne(LoadTimeout));
        }

        /// <summary>
        /// The changes of <paramref name="entity"/> that the server hands back to the service while <paramref name="action"/> runs.
        /// </summary>
        private static List<NotifyCollectionChangedAction> Notices<TEntity, TRepository>(GenericService<TEntity, TRepository> service, TEntity entity, Action action)
            where TEntity : EntityBase
            where TRepository : EntityRepository<TEntity>, new()
        {
            var notices = new List<NotifyCollectionChangedAction>();
            EventHandler<EventArgs<CollectionChangedInfo>> record = (sender, e) =>
            {
                // Only changes to this exact entity object count; they are compared by reference,
                // so notices for other entities are ignored.
                if (e.Value.Item == entity)
                {
                    notices.Add(e.Value.Action);
                }
            };

            service.CollectionChanged += record;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed in finally, so a failing action leaves no handler behind
                // on the shared service.
                service.CollectionChanged -= record;
            }

            return notices;
        }
    }
#pragma warning restore 612
}
