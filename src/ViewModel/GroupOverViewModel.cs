/*
 * Runs the ribbon tab for groups, titled Schleifen, on a tab base bound to GroupService, and adds
 * a Neue Schleife button to the base's action group. Activate takes the group list from the global
 * cache. New groups get an id from the service and are saved at once only under AutoSave. Save
 * stores the whole repository after the base save. Refresh reloads the list and restores the
 * selected position once loading completes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

using Resx = QUAREFEN.Funkspiel.Properties.Resources;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class GroupOverViewModel : HyperCacheRibbonTabViewModel<GroupService>
    {
        #region Properties

        public GroupRepositoryViewModel Groups { get; private set; }

        #region NewGroupCommand

        public Command NewGroupCommand { get; private set; }

        #endregion NewGroupCommand

        #endregion Properties

        #region Constructors

        public GroupOverViewModel()
        {
            DisplayName = "Schleifen";
            NewGroupCommand = new Command((param) => AddEmpty());
        }

        #endregion Constructors

        #region Methods

        protected override void InitializeTab()
        {
            base.InitializeTab();

            var button = new RibbonButton();
            button.Label = "Neue Schleife";
            button.LargeImageSource = new BitmapImage(new System.Uri(@"pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
            button.Command = NewGroupCommand;
            actionGroup.Items.Add(button);
        }

        #region View Implementation

        public override void Activate()
        {
            base.Activate();

            // load data
            Groups = GlobalRepositoryCache.GroupViewModel;
        }

        #endregion View Implementation

        #region Save

        private void AddEmpty()
        {
            // Only a GroupRepository model can add groups; with any other model nothing happens.
            if (Groups.Model is GroupRepository)
            {
                var newGroup = (Groups.Model as GroupRepository).AddEmpty();
                newGroup.Id = Service.GetNewId();

                if (AutoSave)
                {
                    Service.Save(newGroup);
                }
            }
        }

        protected override void Save()
        {
            base.Save();

            if (Groups.Model is GroupRepository)
            {
                Service.Save(Groups.Model as GroupRepository);
            }
        }

        #endregion Save

        #region Refresh

        protected override void Refresh()
        {
            // The position is kept, not the group. If index 3 was selected, index 3 is selected
            // again after the reload, even if a different group now sits there.
            int currentIndex = Groups.CurrentIndex;

            Service.GetList(true);

            // The wait runs on a worker task so the UI thread is not blocked, and the index is set
            // back through the dispatcher so the assignment runs on the UI thread.
            Task.Factory.StartNew(() =>
                {
                    Service.WaitForListLoaded.WaitOne();

                    GlobalDispatcher.InvokeIfRequired(new System.Action(() =>
                        {
                            Groups.CurrentIndex = currentIndex;
                        }));
                });
        }

        #endregion Refresh

        #endregion Methods
    }
}
