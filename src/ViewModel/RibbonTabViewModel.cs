/*
 * Ribbon tab whose content switches between sub views, each shown as a toggle button in an
 * Ansichten group. Subclasses call AddView; views added before the tab is assigned wait in
 * PreInitializedViews and are built in InitializeTab, later ones are built at once. Checking a
 * button makes its view CurrentWorkspace and activates it while all other views are unchecked and
 * deactivated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class RibbonTabViewModel : LstWindowWorkspaceViewModel
    {
        private WorkspaceViewModel _NOTUSE_CurrentWorkspace;
        private RibbonGroup viewGroup;
        /// <summary>
        /// Keyed by each view's generated key; null until Tab is first assigned, which AddView uses
        /// to decide whether to queue a view.
        /// </summary>
        private Dictionary<string, RibbonView> Views;

        private readonly List<RibbonView> PreInitializedViews;

        public WorkspaceViewModel CurrentWorkspace
        {
            get { return _NOTUSE_CurrentWorkspace; }
            set
            {
                if (_NOTUSE_CurrentWorkspace == value) return;
                _NOTUSE_CurrentWorkspace = value;
                OnPropertyChanged("CurrentWorkspace");
            }
        }

        public override RibbonTab Tab
        {
            get { return base.Tab; }
            set
            {
                // Each assignment gives a new empty dictionary before the base setter runs,
                // because InitializeTab fills it from the queued views.
                Views = new Dictionary<string, RibbonView>();
                base.Tab = value;
            }
        }

        public override LstWindowViewModel LstViewModel
        {
            get { return base.LstViewModel; }
            // Besides storing the value, passes it to every view's workspace once Views exists.
            set
            {
                base.LstViewModel = value;
                if (Views == null) return;
                foreach (var view in Views.Values)
                    view.Workspace.LstViewModel = value;
            }
        }

        public RibbonTabViewModel()
        {
            PreInitializedViews = new List<RibbonView>();
        }

        protected override void InitializeTab()
        {
            base.InitializeTab();
            viewGroup = new RibbonGroup();
            viewGroup.Header = "Ansichten";

            // Queued views get their button and the tab reference here, and are stored under their
            // key.
            foreach (RibbonView view in PreInitializedViews)
            {
                view.Initialize();
                view.Workspace.Tab = Tab;
                Views.Add(view.Key, view);
            }


            Tab.Items.Add(viewGroup);
            // Each button's Checked and Unchecked events drive the view switching below.
            foreach (RibbonView view in Views.Values)
            {
                view.Button.Checked += Button_Checked;
                view.Button.Unchecked += Button_Unchecked;
                viewGroup.Items.Add(view.Button);
            }
        }

        public override void Activate()
        {
            base.Activate();
            // Checks the first view enumerated, which through the button binding raises Checked
            // and runs Button_Checked; with no views nothing is selected.
            if (Views.Count > 0) Views.First().Value.IsChecked = true;
        }


        protected void AddView(string caption, string imagePath, IRibbonTabSubViewModel workspace)
        {
            // A new GUID keeps keys unique, so two views with the same caption do not collide in
            // Views.
            string tag = System.Guid.NewGuid().ToString();
            RibbonView ribbonView = new RibbonView(false, caption, tag, workspace, imagePath);
            if (Views == null)
            {
                PreInitializedViews.Add(ribbonView);
                return;
            }

            ribbonView.Initialize();
            Views.Add(tag, ribbonView);
        }

        void Button_Checked(object sender, RoutedEventArgs e)
        {
            var checkedButton = sender as RibbonToggleButton;
            string checkedKey = checkedButton.Tag as string;
            // Disabling the checked button keeps the user from unchecking it; Button_Unchecked
            // enables it again when another view takes over.
            checkedButton.IsEnabled = false;
            foreach (var view in Views.Values)
            {
                // Every workspace is refreshed with the tab and window view model before the
                // switch.
                view.Workspace.Tab = Tab;
                view.Workspace.LstViewModel = LstViewModel;
                // Setting IsChecked false on the other views unchecks their buttons through the
                // binding, which runs Button_Unchecked for each.
                view.IsChecked = view.Key.Equals(checkedKey);
                if (view.IsChecked)
                {
                    CurrentWorkspace = view.Workspace as WorkspaceViewModel;
                    view.Workspace.Activate();
                }
                else
                    view.Workspace.Deactivate();
            }
        }

        void Button_Unchecked(object sender, RoutedEventArgs e)
        {
            (sender as RibbonToggleButton).IsEnabled = true;
        }
    }
}
