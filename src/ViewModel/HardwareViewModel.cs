/*
 * Builds the hardware tab, which holds up to three sub-workspaces chosen by the signed-in user's
 * rights. The DME and FMS view models each offer a list of skins, each wrapping a workspace view
 * model. Either one can show its content in a separate TransparentWindow. Each change to the
 * own-window flag, the topmost flag or the chosen skin name is written to Configuration at once,
 * and each constructor reads these values back. HardwareViewModel passes its ribbon Tab,
 * activation, deactivation and close on to every child that is a LstWindowWorkspaceViewModel, so
 * each child adds its own ribbon group to the shared tab.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Repository;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.Model;
using QUAREFEN.Workspace.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;

namespace QUAREFEN.Funkspiel.ViewModel
{
    #region HardwareDMEViewModel

    /// <summary>
    /// DME panel whose content comes from the selected skin's view model and can be moved into a
    /// window of its own; the ribbon check boxes and skin gallery built in InitializeTab drive the
    /// properties below.
    /// </summary>
    internal class HardwareDMEViewModel : LstWindowWorkspaceViewModel
    {
        #region Eigenschaften

        /// <summary>
        /// Backing field for ShowInOwnWindow; change it only through the property so the window and
        /// Configuration stay in step.
        /// </summary>
        private bool _NOTUSE_ShowInOwnWindow = false;
        /// <summary>
        /// Non-null from the moment UpdateOwnWindow creates the window until ownWindow_Closed
        /// clears it; IsTopMostEnabled and TopMostOwnWindow are derived from it.
        /// </summary>
        private TransparentWindow ownWindow;

        /// <summary>
        /// Für die Bindung an den Inhalt
        /// </summary>
        public WorkspaceViewModel Workspace
        {
            get
            {
                // Reading SelectedSkin picks Skins[0] when nothing is chosen, so this yields the
                // first skin's view model even before any selection.
                return SelectedSkin.ViewModel;
            }
        }

        /// <summary>
        /// Fesnter in EIgenem Zeigen
        /// </summary>
        public bool ShowInOwnWindow
        {
            get
            {
                return _NOTUSE_ShowInOwnWindow;
            }
            set
            {
                // Besides suppressing duplicate notifications, this makes the nested call from
                // ownWindow_Closed return early when this setter has already stored false and is
                // closing the window itself.
                if (_NOTUSE_ShowInOwnWindow == value)
                {
                    return;
                }
                _NOTUSE_ShowInOwnWindow = value;

                // Creating, showing and closing a Window has to happen on the UI thread, and this
                // setter is reached from the constructor, bindings and event handlers.
                GlobalDispatcher.InvokeIfRequired(() =>
                    {
                        UpdateOwnWindow();
                    });
                OnPropertyChanged("ShowInOwnWindow");
                // IsTopMostEnabled depends on ownWindow, which UpdateOwnWindow has just created or
                // released, so the topmost check box is re-enabled or greyed out here.
                OnPropertyChanged("IsTopMostEnabled");
                Configuration.DMEShowInOwnWindow = value;
            }
        }

        /// <summary>
        /// Bool ob Togglebutton oben angeklickt werden kann
        /// </summary>
        public bool IsTopMostEnabled
        {
            get
            {
                return ownWindow != null;
            }
        }

        /// <summary>
        /// Fensterposition
        /// </summary>
        public bool TopMostOwnWindow
        {
            get
            {
                // Without a window this reports false, whatever value is stored in Configuration.
                if (ownWindow == null)
                {
                    return false;
                }
                return ownWindow.Topmost;
            }
            set
            {
                if (ownWindow != null)
                {
                    GlobalDispatcher.InvokeIfRequired(() =>
                    {
                        ownWindow.Topmost = value;
                    });
                }
                OnPropertyChanged("TopMostOwnWindow");
                // The value is saved even when no window exists, but nothing here applies it to a
                // window opened later; only the constructor applies it to the window it opens.
                Configuration.DMETopMostOwnWindow = value;
            }
        }

        /// <summary>
        /// Verfügbare Skins
        /// </summary>
        public ObservableCollection<Skin> Skins
        {
            get;
            set;
        }

        /// <summary>
        /// Aktuelle Auswahl
        /// </summary>
        public Skin SelectedSkin
        {
            get
            {
                // Lazy default: the first read with no choice goes through the setter, so
                // RequestClose is hooked and DMESkin is written. Example: a stored name that
                // matches no skin leaves the field null after the constructor, and the first read
                // falls back to "Standard" and saves that name.
                if (_NOTUSE_SelectedSkin == null && Skins.Count > 0)
                {
                    SelectedSkin = Skins[0];
                }
                return _NOTUSE_SelectedSkin;
            }
            set
            {
                if (_NOTUSE_SelectedSkin == value)
                {
                    return;
                }

                // The RequestClose subscription follows the selection, so only the current skin's
                // view model can hide the window; without the unhook, a previously chosen skin
                // could still close it.
                if (_NOTUSE_SelectedSkin != null)
                {
                    _NOTUSE_SelectedSkin.ViewModel.RequestClose -= HideOwnWindow;
                }

                _NOTUSE_SelectedSkin = value;

                if (_NOTUSE_SelectedSkin != null)
                {
                    _NOTUSE_SelectedSkin.ViewModel.RequestClose += HideOwnWindow;
                }

                OnPropertyChanged("SelectedSkin");
                OnPropertyChanged("Workspace");

                // Stores the name, not the object. The constructor matches it back against Skins
                // by name. Without a skin, an empty name is stored.
                Configuration.DMESkin = value?.Name;
            }
        }
        /// <summary>
        /// Backing field; null until a skin is chosen or the getter applies the default.
        /// </summary>
        private Skin _NOTUSE_SelectedSkin = null;

        #endregion

        #region Konstruktor

        public HardwareDMEViewModel()
            : base()
        {
            DisplayName = "DME";

            Skins = new ObservableCollection<Skin>();
            // Insertion order matters: index 0, "Standard", is the default the SelectedSkin getter
            // falls back to.
            Skins.Add(new Skin<DMEViewModel>("Standard"));
            Skins.Add(new Skin<DMEBigViewModel>("Big-One"));
            Skins.Add(new Skin<DMETabletViewModel>("Tablet"));

            // When the package is disabled, a stored "DME 2" name finds no match below and the
            // selection falls back to Standard.
            if (PackageHelper.IsDME2Enabled)
            {
                Skins.Add(new Skin<DME2ViewModel>("DME 2"));
            }

            // Order matters: ShowInOwnWindow must run first so the window exists when the topmost
            // value arrives; swapped, ownWindow would still be null and Topmost would not be
            // applied.
            ShowInOwnWindow = Configuration.DMEShowInOwnWindow;
            TopMostOwnWindow = Configuration.DMETopMostOwnWindow;

            // Restores the skin by name; with no match the loop leaves the selection empty for the
            // getter's default.
            string selectedSkin = Configuration.DMESkin;
            foreach (Skin skin in Skins)
            {
                if (skin.Name == selectedSkin)
                {
                    SelectedSkin = skin;
                    break;
                }
            }
        }

        /// <summary>
        /// Erstellt das Fenster, sofern benötigt
        /// </summary>
        private void UpdateOwnWindow()
        {
            // Creates the window at most once and reuses it on later calls; when the flag is off,
            // closing it raises Closed, and ownWindow_Closed then clears the field.
            if (ShowInOwnWindow)
            {
                if (ownWindow == null)
                {
                    ownWindow = new TransparentWindow(this);
                    // This handler runs for every close, whether it comes from the else branch
                    // below, from OnClosed or from the user closing the window.
                    ownWindow.Closed += ownWindow_Closed;
                }
                ownWindow.Show();
            }
            else
            {
                if (ownWindow != null)
                {
                    ownWindow.Close();
                }
            }
        }

        /// <summary>
        /// Eigenes Fenster wurde geschlossen
        /// </summary>
        void ownWindow_Closed(object sender, EventArgs e)
        {
            // Cleared first so the nested setter's UpdateOwnWindow finds no window to close again.
            // Trace for a user close: ownWindow becomes null, ShowInOwnWindow changes from true to
            // false, UpdateOwnWindow does nothing, and false is saved.
            ownWindow = null;

            ShowInOwnWindow = false;
        }

        #endregion
        #region Überschreibungen

        /// <summary>
        /// Adds one group to Tab, so Tab must be set first, as HardwareViewModel does. The check
        /// boxes bind two-way to this object's properties, and the gallery lists the skins.
        /// </summary>
        protected override void InitializeTab()
        {
            base.InitializeTab();

            var grp = new RibbonGroup();
            grp.Header = DisplayName;
            #region Fensterposition
            //In eigenem Fenster anzeigen
            var chk = new RibbonCheckBox();
            chk.Label = "In eigenem Fenster anzeigen";
            chk.SetBinding(RibbonCheckBox.IsCheckedProperty, new System.Windows.Data.Binding("ShowInOwnWindow") { Source = this });
            grp.Items.Add(chk);

            //Immer im Vordergrund anzeigen
            chk = new RibbonCheckBox();
            chk.Label = "Immer im Vordergrund anzeigen";
            chk.SetBinding(RibbonCheckBox.IsCheckedProperty, new System.Windows.Data.Binding("TopMostOwnWindow") { Source = this });
            // The topmost box can only be used while a separate window is open.
            chk.SetBinding(RibbonCheckBox.IsEnabledProperty, new System.Windows.Data.Binding("IsTopMostEnabled") { Source = this });
            grp.Items.Add(chk);
            #endregion
            #region Skin

            //Skins

            var cb = new RibbonComboBox();
            cb.Label = "Skin:";

            var skinGallery = new RibbonGallery();

            var skinCategory = new RibbonGalleryCategory();
            skinGallery.Items.Add(skinCategory);

            foreach (Skin skin in Skins)
            {
                //Galerie
                var item = new RibbonGalleryItem();
                // The Skin object itself is the item content, so gallery_SelectionChanged can read
                // it back.
                item.Content = skin;
                skinCategory.Items.Add(item);
            }
            cb.Items.Add(skinGallery);

            //Aktuelle Auswahl
            skinGallery.SelectedItem = SelectedSkin;
            // Attached after the initial selection, so that assignment does not go through
            // gallery_SelectionChanged.
            skinGallery.SelectionChanged += gallery_SelectionChanged;

            grp.Items.Add(cb);

            #endregion

            Tab.Items.Add(grp);
        }

        /// <summary>
        /// Die Skinauswahl wurde geändert
        /// </summary>
        void gallery_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Anything other than a gallery item, including a cleared selection, sets null; the
            // next read of SelectedSkin then falls back to Skins[0].
            if (e.NewValue is RibbonGalleryItem)
            {
                SelectedSkin = (e.NewValue as RibbonGalleryItem).Content as Skin;
            }
            else
            {
                SelectedSkin = null;
            }
        }

        /// <summary>
        /// Versteckt das eigene Fenster bei Tastendruck auf OK/Abbrechen in Concepts
        /// </summary>
        void HideOwnWindow(object sender, EventArgs e)
        {
            ShowInOwnWindow = false;
        }

        public override void OnClosed()
        {
            base.OnClosed();

            // The window is closed without ownWindow_Closed, so the stored ShowInOwnWindow stays
            // for the next start.
            if (ownWindow!=null)
            {
                ownWindow.Closed -= ownWindow_Closed;
                ownWindow.Close();
            }
        }

        #endregion
    }

    #endregion

    #region HardwareFMSViewModel

    /// <summary>
    /// Same structure and rules as HardwareDMEViewModel, with FMS configuration keys, a single skin
    /// and an OnClosed that also closes the skin's workspace.
    /// </summary>
    internal class HardwareFMSViewModel : LstWindowWorkspaceViewModel
    {
        #region Eigenschaften

        private bool _NOTUSE_ShowInOwnWindow = false;
        private TransparentWindow ownWindow;

        /// <summary>
        /// Für die Bindung an den Inhalt
        /// </summary>
        public WorkspaceViewModel Workspace
        {
            get
            {
                return SelectedSkin.ViewModel;
            }
        }

        /// <summary>
        /// Fesnter in EIgenem Zeigen
        /// </summary>
        public bool ShowInOwnWindow
        {
            get
            {
                return _NOTUSE_ShowInOwnWindow;
            }
            set
            {
                if (_NOTUSE_ShowInOwnWindow == value)
                {
                    return;
                }
                _NOTUSE_ShowInOwnWindow = value;

                GlobalDispatcher.InvokeIfRequired(() =>
                    {
                        UpdateOwnWindow();
                    });
                OnPropertyChanged("ShowInOwnWindow");
                OnPropertyChanged("IsTopMostEnabled");
                Configuration.FMSShowInOwnWindow = value;
            }
        }

        /// <summary>
        /// Bool ob Togglebutton oben angeklickt werden kann
        /// </summary>
        public bool IsTopMostEnabled
        {
            get
            {
                return ownWindow != null;
            }
        }

        /// <summary>
        /// Fensterposition
        /// </summary>
        public bool TopMostOwnWindow
        {
            get
            {
                if (ownWindow == null)
                {
                    return false;
                }
                return ownWindow.Topmost;
            }
            set
            {
                if (ownWindow!=null)
                {
                    GlobalDispatcher.InvokeIfRequired(()=>
                        {
                            ownWindow.Topmost = value;
                        });
                }
                OnPropertyChanged("TopMostOwnWindow");
                Configuration.FMSTopMostOwnWindow = value;
            }
        }      

        /// <summary>
        /// Verfügbare Skins
        /// </summary>
        public ObservableCollection<Skin> Skins
        {
            get;
            set;
        }

        /// <summary>
        /// Aktuelle Auswahl
        /// </summary>
        public Skin SelectedSkin
        {
            get
            {
                if (_NOTUSE_SelectedSkin==null && Skins.Count>0)
                {
                    SelectedSkin = Skins[0];
                }
                return _NOTUSE_SelectedSkin; 
            }
            set 
            {
                if (_NOTUSE_SelectedSkin == value)
                {
                    return;
                }

                if (_NOTUSE_SelectedSkin != null)
                {
                    _NOTUSE_SelectedSkin.ViewModel.RequestClose -= HideOwnWindow;
                }

                _NOTUSE_SelectedSkin = value;

                if (_NOTUSE_SelectedSkin!=null)
                {
                    _NOTUSE_SelectedSkin.ViewModel.RequestClose += HideOwnWindow;
                }

                OnPropertyChanged("SelectedSkin");
                OnPropertyChanged("Workspace");

                // With only one skin, this normally stores "Standard", or null after the gallery
                // selection is cleared.
                Configuration.FMSSkin = value?.Name;
            }
        }
        private Skin _NOTUSE_SelectedSkin = null;

        #endregion

        #region Konstruktor

        public HardwareFMSViewModel()
            : base()
        {
            DisplayName = "FMS";

            Skins = new ObservableCollection<Skin>();
            // The only skin, so any other stored FMSSkin name falls back to it through the
            // SelectedSkin getter.
            Skins.Add(new Skin<FMSViewModel>("Standard"));

            // Same order rule as in the DME constructor: the window must exist before the topmost
            // value is applied.
            ShowInOwnWindow = Configuration.FMSShowInOwnWindow;
            TopMostOwnWindow = Configuration.FMSTopMostOwnWindow;

            string selectedSkin = Configuration.FMSSkin;
            foreach (Skin skin in Skins)
            {
                if (skin.Name == selectedSkin)
                {
                    SelectedSkin = skin;
                    break;
                }
            }
        }

        /// <summary>
        /// Erstellt das Fenster, sofern benötigt
        /// </summary>
        private void UpdateOwnWindow()
        {
            if (ShowInOwnWindow)
            {
                if (ownWindow == null)
                {
                    ownWindow = new TransparentWindow(this);
                    ownWindow.Closed += ownWindow_Closed;
                }
                ownWindow.Show();
            }
            else
            {
                if (ownWindow != null)
                {
                    ownWindow.Close();
                }
            }
        }

        /// <summary>
        /// Eigenes Fenster wurde geschlossen
        /// </summary>
        void ownWindow_Closed(object sender, EventArgs e)
        {
            ownWindow = null;

            ShowInOwnWindow = false;
        }

        #endregion
        #region Überschreibungen

        protected override void InitializeTab()
        {
            base.InitializeTab();

            var grp = new RibbonGroup();
            grp.Header = DisplayName;
            #region Fensterposition
            //In eigenem Fenster anzeigen
            var chk = new RibbonCheckBox();
            chk.Label = "In eigenem Fenster anzeigen";
            chk.SetBinding(RibbonCheckBox.IsCheckedProperty, new System.Windows.Data.Binding("ShowInOwnWindow") { Source = this });
            grp.Items.Add(chk);

            //Immer im Vordergrund anzeigen
            chk = new RibbonCheckBox();
            chk.Label = "Immer im Vordergrund anzeigen";
            chk.SetBinding(RibbonCheckBox.IsCheckedProperty, new System.Windows.Data.Binding("TopMostOwnWindow") { Source = this });
            chk.SetBinding(RibbonCheckBox.IsEnabledProperty, new System.Windows.Data.Binding("IsTopMostEnabled") { Source = this });
            grp.Items.Add(chk);
            #endregion
            #region Skin

            //Skins

            var cb = new RibbonComboBox();
            cb.Label = "Skin:";

            var skinGallery = new RibbonGallery();

            var skinCategory = new RibbonGalleryCategory();
            skinGallery.Items.Add(skinCategory);

            foreach (Skin skin in Skins)
            {
                //Galerie
                var item = new RibbonGalleryItem();
                item.Content = skin;
                skinCategory.Items.Add(item);
            }
            cb.Items.Add(skinGallery);

            //Aktuelle Auswahl
            skinGallery.SelectedItem = SelectedSkin;
            skinGallery.SelectionChanged += gallery_SelectionChanged;

            grp.Items.Add(cb);

            #endregion

            Tab.Items.Add(grp);
        }

        /// <summary>
        /// Die Skinauswahl wurde geändert
        /// </summary>
        void gallery_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is RibbonGalleryItem)
            {
                SelectedSkin = (e.NewValue as RibbonGalleryItem).Content as Skin;
            }
            else
            {
                SelectedSkin = null;
            }
        }

        /// <summary>
        /// Versteckt das eigene Fenster bei Tastendruck auf OK/Abbrechen in Concepts
        /// </summary>
        void HideOwnWindow(object sender, EventArgs e)
        {
            ShowInOwnWindow = false;
        }

        public override void OnClosed()
        {
            base.OnClosed();

            // Reading Workspace selects Skins[0] if no skin is chosen, so the closeable view is
            // checked on a concrete view model.
            if (Workspace is ICloseableView)
            {
                (Workspace as ICloseableView).Close();
            }

            if (ownWindow != null)
            {
                // Unhooked before Close so ownWindow_Closed does not reset the stored
                // FMSShowInOwnWindow; the window reopens on the next start.
                ownWindow.Closed -= ownWindow_Closed;
                ownWindow.Close();
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Container tab whose children are created once in the constructor; they share this object's
    /// ribbon tab and follow its activation and close.
    /// </summary>
    internal class HardwareViewModel : LstWindowWorkspaceViewModel
    {
        /// <summary>
        /// Enthält die Unterfenster
        /// </summary>
        public WorkspaceManager Workspace
        {
            get;
            private set;
        }

        public HardwareViewModel()
            : base()
        {
            DisplayName = "Hardware";

            Workspace = new WorkspaceManager();

            // The rights checked here decide which children exist; FMS is added before DME, and
            // the loops below follow that list order.
            User user = ServiceFactory.Get<AuthenticationService>().Authentication.User;
            if (user.Rights.Contains(Right.ConceptFMS))
            {
                //FMS
                Workspace.Add(new HardwareFMSViewModel());
            }
            if (user.Rights.Contains(Right.ConceptDME))
            {
                //DME
                Workspace.Add(new HardwareDMEViewModel());
            }

            // Respiration needs both the right and the enabled package; like the other children,
            // it gets the Tab and lifecycle calls only if it is a LstWindowWorkspaceViewModel.
            if (user.Rights.Contains(Right.ConceptRespiration) && PackageHelper.IsRespirationEnabled)
            {
                Workspace.Add(new RespirationViewModel());
            }
        }

        /// <summary>
        /// Setzt den Tab, aktualisiert ggf. benötigte Unteritems/-tabs
        /// </summary>
        public override RibbonTab Tab
        {
            get
            {
                return base.Tab;
            }
            set
            {
                // The base is set first so that the Tab read in the loop returns the new value.
                base.Tab = value;

                //Update Tabs
                foreach (WorkspaceViewModel w in Workspace.WorkspaceList)
                {
                    if (w is LstWindowWorkspaceViewModel)
                    {
                        (w as LstWindowWorkspaceViewModel).Tab = Tab;
                    }
                }
            }
        }

        public override void OnClosed()
        {
            base.OnClosed();

            foreach (WorkspaceViewModel w in Workspace.WorkspaceList)
            {
                if (w is LstWindowWorkspaceViewModel)
                {
                    (w as LstWindowWorkspaceViewModel).OnClosed();
                }
            }
        }

        public override void Activate()
        {
            // Repeated activation is a no-op, so the children are not activated twice.
            if (isActivated)
            {
                return;
            }

            base.Activate();

            foreach (WorkspaceViewModel f in Workspace.WorkspaceList)
            {
                var window = f as LstWindowWorkspaceViewModel;
                if (window != null)
                {
                    // Each child gets the current tab just before its own Activate, so its ribbon
                    // groups land on this tab.
                    window.Tab = Tab;
                    window.Activate();
                }
            }
        }

        public override void Deactivate()
        {
            // There is no guard here, unlike Activate; every call is passed on to the children.
            base.Deactivate();

            foreach (WorkspaceViewModel w in Workspace.WorkspaceList)
            {
                if (w is LstWindowWorkspaceViewModel)
                {
                    (w as LstWindowWorkspaceViewModel).Deactivate();
                }
            }
        }
    }
}
