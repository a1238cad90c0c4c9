/*
 * Drives the main ribbon window. The constructor creates a LoginViewModel and shows it as
 * MessageWorkspace; when its state reaches LoadingWindow, AsyncLoadTabs adds the workspaces the
 * user's rights allow. Each added LstWindowWorkspaceViewModel is turned by
 * WorkspaceList_CollectionChanged into a RibbonTab with a back reference to this object and an
 * IsSelectedChanged handler, so selecting a tab makes it CurrentWorkspace and activates it.
 * Online, old-version and invalid-user state arrive through CommonService's PropertyChanged.
 * Public methods that touch the UI re-invoke themselves on GlobalDispatcher when called from
 * another thread.
 */
using System.Windows.Controls.Ribbon;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Client.Configuration;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Gateway.Service;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;
using System;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class LstWindowViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Owns the list exposed as WorkspaceList; its CollectionChanged event is what turns added
        /// view models into ribbon tabs.
        /// </summary>
        readonly QUAREFEN.Workspace.Model.WorkspaceManager _workspaceManager = new QUAREFEN.Workspace.Model.WorkspaceManager();
        private WorkspaceViewModel _NOTUSE_CurrentWorkspace;
        private bool _NOTUSE_Online;
        private WorkspaceViewModel _NOTUSE_MessageWorkspace;
        private string _NOTUSE_Version;
        private Thickness _NOTUSE_LayoutMargin;
        private Thickness _NOTUSE_ContentMargin;
        private string _NOTUSE_Title;
        private Visibility _NOTUSE_OldVersionVisibility;
        private string _NOTUSE_OldVersionMessage;

        /// <summary>
        /// Set by LoadInitialData on a background task when the OS major version is below 6; no
        /// change notification is raised for it.
        /// </summary>
        public bool IsCompatibilityMode { get; private set; }

        /// <summary>
        /// Set to true by OnClose before the workspaces are told that the window closed.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// Never null to bindings: an empty string is returned until LoadInitialData has built the
        /// title.
        /// </summary>
        public string Title
        {
            get { return _NOTUSE_Title ?? string.Empty; }
            private set
            {
                if (_NOTUSE_Title == value) return;
                _NOTUSE_Title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Must be assigned before any workspace is added, because WorkspaceList_CollectionChanged
        /// adds RibbonTabs to it and LoginToNormalSize finds the window through it.
        /// </summary>
        public Ribbon Ribbon { get; set; }

        public ObservableCollection<WorkspaceViewModel> WorkspaceList { get { return _workspaceManager.WorkspaceList; } }

        public WorkspaceViewModel CurrentWorkspace
        {
            // With nothing selected yet, falls back to the first workspace, which AsyncLoadTabs
            // makes the Home tab; null only while the list is empty.
            get { return (_NOTUSE_CurrentWorkspace != null || WorkspaceList.Count == 0) ? _NOTUSE_CurrentWorkspace : WorkspaceList[0]; }
            set
            {
                if (_NOTUSE_CurrentWorkspace == value) return;
                _NOTUSE_CurrentWorkspace = value;
                OnPropertyChanged("CurrentWorkspace");
            }
        }

        public ObservableCollection<Model.QuickInfo> QuickInfos { get; private set; }

        /// <summary>
        /// Computed on every read from the AuthenticationService and has no backing field, so
        /// AsyncLoadTabs raises its change notification after login to refresh bindings.
        /// </summary>
        public string LoggedInUserName
        {
            get
            {
                AuthenticationService authenticationService = ServiceFactory.Get<AuthenticationService>();
                return authenticationService.Credentials == null || authenticationService.Credentials.User == null ? Properties.Resources.NotLogedIn : Properties.Resources.LogedInAs + authenticationService.Credentials.User.Name;
            }
        }

        public bool Online
        {
            get { return _NOTUSE_Online; }
            // Also notifies OnlineColor, OnlineStatus and ConnectionBarVisibility, because all
            // three are derived from this value.
            set
            {
                if (_NOTUSE_Online == value) return;
                _NOTUSE_Online = value;
                OnPropertyChanged("Online");
                OnPropertyChanged("OnlineColor");
                OnPropertyChanged("OnlineStatus");
                OnPropertyChanged("ConnectionBarVisibility");
            }
        }

        /// <summary>
        /// The connection bar is shown only while offline.
        /// </summary>
        public Visibility ConnectionBarVisibility { get { return Online ? Visibility.Collapsed : Visibility.Visible; } }

        /// <summary>
        /// Overlay shown above the tabs: first the login view, after login either a
        /// ChangePasswordViewModel or nothing. MessageVisibility is notified together with it.
        /// </summary>
        public WorkspaceViewModel MessageWorkspace
        {
            get { return _NOTUSE_MessageWorkspace; }
            private set
            {
                if (_NOTUSE_MessageWorkspace == value) return;
                _NOTUSE_MessageWorkspace = value;
                OnPropertyChanged("MessageWorkspace");
                OnPropertyChanged("MessageVisibility");
            }
        }

        public Visibility MessageVisibility { get { return MessageWorkspace == null ? Visibility.Collapsed : Visibility.Visible; } }


        /// <summary>
        /// A new brush is built on every read: green when online, red otherwise.
        /// </summary>
        public SolidColorBrush OnlineColor { get { return Online ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Red); } }

        public string OnlineStatus { get { return Online ? "Online" : "Offline"; } }

        public string Version
        {
            get { return _NOTUSE_Version; }
            set
            {
                if (_NOTUSE_Version == value) return;
                _NOTUSE_Version = value;
                OnPropertyChanged("Version");
            }
        }

        public string Package
        {
            get
            {
                var authenticationService = ServiceFactory.Get<AuthenticationService>();
                // Shows the loading text until authentication exists; an empty or null PackageInfo
                // is shown as Free.
                return authenticationService.Authentication != null ? (string.IsNullOrEmpty(authenticationService.Authentication.PackageInfo) ? "Free" : authenticationService.Authentication.PackageInfo) : "laden...";
            }
        }

        public SynchronizerViewModel Synchronizer { get; private set; }

        /// <summary>
        /// Exposes the single shared MessageBoxViewModel so the window can bind its message
        /// overlay.
        /// </summary>
        public MessageBoxViewModel MessageBox { get { return MessageBoxViewModel.Instance; } }

        public Command MainButtonCommand { get; private set; }

        public Visibility OldVersionVisibility
        {
            get { return _NOTUSE_OldVersionVisibility; }
            set
            {
                if (_NOTUSE_OldVersionVisibility == value) return;
                _NOTUSE_OldVersionVisibility = value;
                OnPropertyChanged("OldVersionVisibility");
            }
        }

        public string OldVersionMessage
        {
            get { return _NOTUSE_OldVersionMessage; }
            set
            {
                if (_NOTUSE_OldVersionMessage == value) return;
                _NOTUSE_OldVersionMessage = value;
                OnPropertyChanged("OldVersionMessage");
            }
        }

        public Command RestoreWindowCommand { get; private set; }

        public Command MinimizeWindowCommand { get; private set; }

        public Command MaximizeWindowCommand { get; private set; }

        public Command CloseWindowCommand { get; private set; }

        /// <summary>
        /// The CollectionChanged handler is attached before any workspace can be added, and the
        /// login view model is subscribed before Start, so none of its state changes is missed.
        /// </summary>
        public LstWindowViewModel()
        {
            MainButtonCommand = new Command(p => MainButtonClicked());
            RestoreWindowCommand = new Command(p => Application.Current.MainWindow.WindowState = WindowState.Normal);
            MinimizeWindowCommand = new Command(p => Application.Current.MainWindow.WindowState = WindowState.Minimized);
            MaximizeWindowCommand = new Command(p => Application.Current.MainWindow.WindowState = WindowState.Maximized);
            CloseWindowCommand = new Command(p => Application.Current.MainWindow.Close());
            Online = false;

            QuickInfos = new ObservableCollection<Model.QuickInfo>();
            _workspaceManager.WorkspaceList.CollectionChanged += WorkspaceList_CollectionChanged;

            Synchronizer = new SynchronizerViewModel();

            LoginViewModel loginViewModel = new LoginViewModel();
            loginViewModel.StateChanged += LoginWorkspace_StateChanged;
            // Start runs only when the login begins with the version check; in any other initial
            // state it is left as constructed.
            if (loginViewModel.State == LoginState.CheckForNewVersion) loginViewModel.Start();

            Version = loginViewModel.Version.Name;
            MessageWorkspace = loginViewModel;
            OldVersionVisibility = Visibility.Collapsed;

            // Builds the title off the UI thread; the Title change notification is raised from
            // that task.
            Task.Factory.StartNew(LoadInitialData);
        }

        private void LoadInitialData()
        {
            Title = ServerConfiguration.FunkspielName + " - by QUAREFEN-Programming";
            // A major version below 6 is Windows older than Vista, for example XP with 5.1, so the
            // compatibility suffix is added.
            if (Environment.OSVersion.Version.Major < 6)
            {
                IsCompatibilityMode = true;
                Title += " (XP-Kompatibilitätsmodus)";
            }
        }

        /// <summary>
        /// Selects the Home tab, the first workspace AsyncLoadTabs adds; does nothing before login
        /// has filled the list or if the first item is not a HomeViewModel.
        /// </summary>
        private void MainButtonClicked()
        {
            if (WorkspaceList.Count == 0) return;
            HomeViewModel homeViewModel = WorkspaceList[0] as HomeViewModel;
            if (homeViewModel != null) homeViewModel.IsSelected = true;
        }

        private void LoginWorkspace_StateChanged(object sender, EventArgs<LoginState> e)
        {
            // Only LoadingWindow and Shutdown are acted on; any other state is ignored here.
            switch (e.Value)
            {
                case LoginState.LoadingWindow:
                    AsyncLoadTabs();
                    break;
                case LoginState.Shutdown:
                    OnRequestClose();
                    break;
            }
        }

        /// <summary>
        /// Runs after login: refreshes the user and package texts, starts following CommonService,
        /// adds Home, one tab per granted right and Setup in that order, then detaches from the
        /// login view so it runs only once, resizes the window and starts synchronizing. Assumes
        /// Authentication and its User are set at this point.
        /// </summary>
        private void AsyncLoadTabs()
        {
            OnPropertyChanged("LoggedInUserName");
            OnPropertyChanged("Package");
            CommonService commonService = ServiceFactory.Get<CommonService>();
            commonService.PropertyChanged += CommonService_PropertyChanged;
            // The current state is read once here, since the PropertyChanged handler only reports
            // later changes.
            Online = commonService.IsOnline;
            AuthenticationService authenticationService = ServiceFactory.Get<AuthenticationService>();
            User LoginUser1 = authenticationService.Authentication.User;
            // Home is added first so the CurrentWorkspace fallback and MainButtonClicked find it
            // at index 0.
            _workspaceManager.Add(new HomeViewModel());
            if (LoginUser1.Rights.Contains(Right.MissionOverview)) _workspaceManager.Add(new MissionOverViewModel());
            if (LoginUser1.Rights.Contains(Right.MapOverview)) _workspaceManager.Add(new MapOverViewModel());
            if (LoginUser1.Rights.Contains(Right.GroupOverview)) _workspaceManager.Add(new GroupOverViewModel());
            if (LoginUser1.Rights.Contains(Right.UserOverview)) _workspaceManager.Add(new UserOverViewModel());
            if (LoginUser1.Rights.Contains(Right.VehicleOverview)) _workspaceManager.Add(new VehicleMainViewModel());
            // The hardware tab appears with either the read or the write right.
            if (LoginUser1.Rights.Contains(Right.HardwareWrite) || LoginUser1.Rights.Contains(Right.HardwareRead)) _workspaceManager.Add(new HardwareViewModel());
            if (LoginUser1.Rights.Contains(Right.KeywordOverview)) _workspaceManager.Add(new KeywordOverViewModel());
            _workspaceManager.Add(new SetupViewModel());

            (MessageWorkspace as LoginViewModel).StateChanged -= LoginWorkspace_StateChanged;
            // This method is reached from the login event and may run off the UI thread, so the
            // window resize goes through GlobalDispatcher.
            GlobalDispatcher.InvokeIfRequired(LoginToNormalSize);

            // A user who must change the password gets a ChangePasswordViewModel overlay that is
            // removed when it raises RequestClose; otherwise the login overlay is simply hidden.
            if (LoginUser1.HaveToChangePassword)
            {
                MessageWorkspace = new ChangePasswordViewModel(new UserViewModel(authenticationService.Authentication.User));
                MessageWorkspace.RequestClose += MessageWorkspace_RequestClose;
            }
            else MessageWorkspace = null;
            // Synchronization starts only after all tabs exist.
            Synchronizer.Synchronize();
        }

        private void CommonService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsOnline mirrors the service; IsOldVersion and IsInvalidUser show a warning whose OK
            // callback requests the window to close.
            switch (e.PropertyName)
            {
                case "IsOnline":
                    Online = (sender as CommonService).IsOnline;
                    break;
                case "IsOldVersion":
                    ViewModel.MessageBox.Show(Properties.Resources.OldVersion, Properties.Resources.OldVersion, MessageBoxIcon.Warning, OnRequestClose);
                    break;
                case "IsInvalidUser":
                    ViewModel.MessageBox.Show(Properties.Resources.WrongLogin, Properties.Resources.WrongLogin, MessageBoxIcon.Warning, OnRequestClose);
                    break;
            }
        }

        /// <summary>
        /// Detaches from the current overlay before dropping the reference, so the handler does not
        /// keep it attached.
        /// </summary>
        private void MessageWorkspace_RequestClose(object sender, EventArgs e)
        {
            MessageWorkspace.RequestClose -= MessageWorkspace_RequestClose;
            MessageWorkspace = null;
        }

        private void WorkspaceList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Workspaces are added from AsyncLoadTabs, which may run off the UI thread, while
            // RibbonTabs are WPF controls that must be created on the UI thread, so the handler
            // re-invokes itself there.
            if (GlobalDispatcher.InvokeRequired)
            {
                GlobalDispatcher.Invoke(new System.Collections.Specialized.NotifyCollectionChangedEventHandler(WorkspaceList_CollectionChanged), new[] { sender, e });
                return;
            }

            // Only Add actions create tabs; other actions only reach the CurrentWorkspace check
            // below.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var viewModel in e.NewItems)
                {
                    if (viewModel is LstWindowWorkspaceViewModel)
                    {
                        LstWindowWorkspaceViewModel lstViewModel = viewModel as LstWindowWorkspaceViewModel;

                        RibbonTab ribbonTab = new RibbonTab();
                        ribbonTab.Header = lstViewModel.DisplayName;
                        ribbonTab.DataContext = lstViewModel;
                        Ribbon.Items.Add(ribbonTab);
                        // Assigning Tab can run the workspace's InitializeTab, so the tab is
                        // already in the ribbon; LstViewModel is set afterwards and
                        // RibbonTabViewModel passes it on to its views.
                        lstViewModel.Tab = ribbonTab;
                        lstViewModel.LstViewModel = this;
                        lstViewModel.IsSelectedChanged += ViewModel_IsSelectedChanged;
                    }
                }
            }

            // When the first workspace arrives, the CurrentWorkspace getter starts returning it
            // through the fallback, so bindings are told to read it again.
            if (WorkspaceList.Count == 1) OnPropertyChanged("CurrentWorkspace");
        }

        private void ViewModel_IsSelectedChanged(LstWindowWorkspaceViewModel sender)
        {
            // Deselection is ignored; on selection the PropertyChanged subscription moves from the
            // old current workspace to the new one, and the new one is activated, which may
            // initialize its tab.
            if (!sender.IsSelected) return;

            if (CurrentWorkspace != null) CurrentWorkspace.PropertyChanged -= CurrentWorkspace_PropertyChanged;
            CurrentWorkspace = sender;
            if (CurrentWorkspace != null)
            {
                CurrentWorkspace.PropertyChanged += CurrentWorkspace_PropertyChanged;
                (CurrentWorkspace as LstWindowWorkspaceViewModel).Activate();
            }
        }

        private void CurrentWorkspace_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards a nested CurrentWorkspace change, such as a RibbonTabViewModel switching
            // views, as a change of this window's CurrentWorkspace so bindings re-evaluate.
            if (e.PropertyName == "CurrentWorkspace") OnPropertyChanged("CurrentWorkspace");
        }

        private delegate void ShowTabDelegate(RibbonTab tab, IRibbonTabSubViewModel view);
        /// <summary>
        /// Selects the tab and, when a view is given, checks its ribbon button; that raises the
        /// button's Checked event, which RibbonTabViewModel uses to switch to the view. Callable
        /// from any thread.
        /// </summary>
        public void ShowTab(RibbonTab tab, IRibbonTabSubViewModel view)
        {
            if (GlobalDispatcher.InvokeRequired)
            {
                GlobalDispatcher.Invoke(new ShowTabDelegate(ShowTab), new object[] { tab, view });
                return;
            }
            tab.IsSelected = true;
            if (view != null) view.RibbonView.Button.IsChecked = true;
        }

        private delegate void AddQuickinfoDelegate(Model.QuickInfo info);
        public void AddQuickInfo(Model.QuickInfo info)
        {
            if (GlobalDispatcher.InvokeRequired)
            {
                GlobalDispatcher.Invoke(new AddQuickinfoDelegate(AddQuickInfo), new object[] { info });
                return;
            }
            // The newest info goes to the top; its close timer starts only once it is in the list.
            QuickInfos.Insert(0, info);
            info.StartCloseTimer();
        }

        private delegate void CloseQuickInfoDelegate(Model.QuickInfo info);
        public void CloseQuickInfo(Model.QuickInfo info)
        {
            if (GlobalDispatcher.InvokeRequired)
            {
                GlobalDispatcher.Invoke(new CloseQuickInfoDelegate(CloseQuickInfo), new object[] { info });
                return;
            }
            // Removing an info that is no longer in the list has no effect, so closing it twice
            // does no harm.
            QuickInfos.Remove(info);
        }

        /// <summary>
        /// The info is removed before the command runs, and the command gets a null parameter.
        /// </summary>
        public void ExecuteAndCloseQuickInfo(Model.QuickInfo info, Command command)
        {
            CloseQuickInfo(info);
            command.Execute(null);
        }

        public void OnClose()
        {
            IsClosed = true;
            // Only LstWindowWorkspaceViewModel items are told they closed; other workspaces in the
            // list are skipped.
            foreach (WorkspaceViewModel viewModel in WorkspaceList)
            {
                if (viewModel is LstWindowWorkspaceViewModel) (viewModel as LstWindowWorkspaceViewModel).OnClosed();
            }
        }

        private void LoginToNormalSize()
        {
            // Ribbon must already sit inside a window, otherwise GetWindow returns null.
            Window window = Window.GetWindow(Ribbon);
            // Content-based sizing is switched off before the fixed 800 by 600 size is applied.
            window.SizeToContent = SizeToContent.Manual;
            window.Height = 600;
            window.Width = 800;
        }
    }
}
