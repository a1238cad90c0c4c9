/*
 * Shows one configured map, either as a local image or as a web page in a frame, with zoom, save,
 * refresh and upload commands. Activate builds the ribbon groups once, adds them to the tab and
 * calls Load, which reads the stored map address on first use and subscribes to its changes.
 * Deactivate removes the groups and clears the frame. Refresh chooses the display from MapUri: a
 * "local:" value loads a bitmap into Image, and anything else is normalized into a web address and
 * copied into MapUriFrame, whose emptiness drives FrameVisible and ImageVisible. Save and Upload
 * both store MapUri in the configuration service after normalizing it through Refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using QUAREFEN.Workspace.ViewModel;
using System.IO;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Properties;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MapViewModel : LstWindowWorkspaceViewModel, IRibbonTabSubViewModel
    {
        private BitmapImage _NOTUSE_Image;
        private String _NOTUSE_MapUri;
        private String _NOTUSE_MapUriFrame;

        private Visibility _NOTUSE_ShowLoadingText;
        private string _NOTUSE_ErrorText;
        private Int32 _NOTUSE_ZoomLevel;

        /// <summary>
        /// Raw address text, which Refresh may rewrite into a full web address. Setting a different
        /// value also re-announces ImageVisible.
        /// </summary>
        public string MapUri
        {
            get
            {
                return _NOTUSE_MapUri;
            }
            set
            {
                if (_NOTUSE_MapUri == value)
                {
                    return;
                }
                _NOTUSE_MapUri = value;

                OnPropertyChanged("MapUri");
                OnPropertyChanged("ImageVisible");
            }
        }
        /// <summary>
        /// The image and the frame never show together: the image is visible exactly when
        /// FrameVisible is collapsed, that is when MapUriFrame is null or empty.
        /// </summary>
        public Visibility ImageVisible
        {
            get
            {
                if (FrameVisible == Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Address shown in the frame; null or empty hides the frame. The setter re-announces
        /// FrameVisible because that property is derived from this one.
        /// </summary>
        public string MapUriFrame
        {
            get
            {
                return _NOTUSE_MapUriFrame;
            }
            set
            {
                if (_NOTUSE_MapUriFrame == value)
                {
                    return;
                }
                _NOTUSE_MapUriFrame = value;

                OnPropertyChanged("MapUriFrame");
                OnPropertyChanged("FrameVisible");
            }
        }
        public Visibility FrameVisible
        {
            get
            {
                if (String.IsNullOrEmpty(MapUriFrame))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts at 100 from the constructor; ZoomPlus and ZoomMinus move it in steps that land on
        /// multiples of 25.
        /// </summary>
        public int ZoomLevel
        {
            get
            {
                return _NOTUSE_ZoomLevel;
            }
            set
            {
                if (_NOTUSE_ZoomLevel == value)
                {
                    return;
                }
                _NOTUSE_ZoomLevel = value;
                OnPropertyChanged("ZoomLevel");
            }
        }

        public BitmapImage Image
        {
            get
            {
                return _NOTUSE_Image;
            }
            set
            {
                if (_NOTUSE_Image == value)
                {
                    return;
                }
                _NOTUSE_Image = value;
                OnPropertyChanged("Image");
            }
        }

        public Command SaveCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Visible only while Load reads and refreshes the map, then collapsed again.
        /// </summary>
        public Visibility ShowLoadingText
        {
            get
            {
                return _NOTUSE_ShowLoadingText;
            }
            set
            {
                if (_NOTUSE_ShowLoadingText == value)
                {
                    return;
                }

                _NOTUSE_ShowLoadingText = value;
                OnPropertyChanged("ShowLoadingText");
            }
        }

        /// <summary>
        /// Set from resource texts when a local image is missing or cannot be read, and cleared to
        /// null after a successful load.
        /// </summary>
        public string ErrorText
        {
            get
            {
                return _NOTUSE_ErrorText;
            }
            set
            {
                if (_NOTUSE_ErrorText == value)
                {
                    return;
                }
                _NOTUSE_ErrorText = value;

                OnPropertyChanged("ErrorText");
            }
        }

        public Command ZoomMinusCommand
        {
            get;
            private set;
        }

        public Command ZoomPlusCommand
        {
            get;
            private set;
        }

        private ConfigurationService _NOTUSE_Service;
        /// <summary>
        /// Fetched from ServiceFactory on first access and cached in the field for later calls;
        /// SyncService below works the same way.
        /// </summary>
        protected ConfigurationService Service
        {
            get
            {
                if (_NOTUSE_Service == null)
                {
                    _NOTUSE_Service = ServiceFactory.Get<ConfigurationService>();
                }
                return _NOTUSE_Service;
            }
        }

        private SynchronizerService _NOTUSE_SyncService;
        protected SynchronizerService SyncService
        {
            get
            {
                if (_NOTUSE_SyncService == null)
                {
                    _NOTUSE_SyncService = ServiceFactory.Get<SynchronizerService>();
                }
                return _NOTUSE_SyncService;
            }
        }

        public Command RefreshCommand
        {
            get;
            private set;
        }

        public Command UploadCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Read once from the signed-in user's map-page right in the constructor and never changed
        /// afterwards, so a change of rights needs a new instance.
        /// </summary>
        public bool IsEditable
        {
            get;
            private set;
        }

        public MapViewModel()
            : base()
        {
            DisplayName = "Karte";

            // Initial state before any Load: no loading text and a zoom of 100.
            ShowLoadingText = Visibility.Collapsed;

            ZoomLevel = 100;

            SaveCommand = new Command(delegate (Object param)
            {
                Save();
            });

            ZoomMinusCommand = new Command(delegate (object param)
            {
                ZoomMinus();
            });

            ZoomPlusCommand = new Command(delegate (object param)
            {
                ZoomPlus();
            });

            RefreshCommand = new Command(delegate (object param)
            {
                Refresh();
            });

            UploadCommand = new Command(delegate (Object p)
            {
                Upload();
            });

            AuthenticationService authService = ServiceFactory.Get<AuthenticationService>();
            IsEditable = authService.Authentication.User.Rights.Contains(Right.ManageMapPage);
        }

        /// <summary>
        /// Builds the two groups that Activate adds to the tab. Activate calls it only while
        /// actionGroup is still null, so the groups are created once and reused.
        /// </summary>
        protected override void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            RibbonButton saveButton = new RibbonButton();
            saveButton.Label = "Speichern";
            saveButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            saveButton.Command = SaveCommand;
            // The save button is created disabled, so saving cannot start from this ribbon group;
            // SaveCommand itself remains a public property.
            saveButton.IsEnabled = false;
            actionGroup.Items.Add(saveButton);

            RibbonButton refreshButton = new RibbonButton();
            refreshButton.Label = "Aktualisieren";
            refreshButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/refresh_big.png"));
            refreshButton.Command = RefreshCommand;
            actionGroup.Items.Add(refreshButton);

            optionGroup = new RibbonGroup();
            optionGroup.Header = "HyperCache";

            // Both option boxes show fixed states: both are disabled, autosave is shown checked
            // and automatic refresh unchecked. Neither is bound to anything here.
            RibbonCheckBox autosaveBox = new RibbonCheckBox();
            autosaveBox.Label = "Änderungen automatisch speichern";
            autosaveBox.IsChecked = true;
            autosaveBox.IsEnabled = false;
            autosaveBox.ToolTipDescription = "Speichert jede Änderung an der Karte sofort (Nur mit HyperCache möglich)";

            optionGroup.Items.Add(autosaveBox);

            RibbonCheckBox asyncBox = new RibbonCheckBox();
            asyncBox.Label = "Automatisch aktualisieren";
            asyncBox.IsChecked = false;
            asyncBox.IsEnabled = false;
            asyncBox.ToolTipDescription = "Aktualisiert die Karte sofort, nachdem sie sich geändert hat (Nur mit HyperCache möglich)";

            optionGroup.Items.Add(asyncBox);
        }

        /// <summary>
        /// Reads the configured map only while MapUri is still empty, and subscribes to its changes
        /// on the first such read. Later activations keep the current value, and each one shows the
        /// map again, since Deactivate cleared the frame.
        /// </summary>
        public void Load()
        {
            ShowLoadingText = Visibility.Visible;

            if (string.IsNullOrEmpty(MapUri))
            {
                MapUri = Service.Get("MapUri");

                // A value cleared by a notice empties MapUri again, but adds no further handler.
                if (!notificationAdded)
                    Service.AddNotification("MapUri", new ConfigurationService.ChangedEventHandler(ConfigurationChanged));
                notificationAdded = true;
            }

            Refresh();

            ShowLoadingText = Visibility.Collapsed;
        }

        /// <summary>
        /// Updates MapUri only and does not call Refresh, so the frame or image changes on the next
        /// Refresh, through Load or the refresh button.
        /// </summary>
        private void ConfigurationChanged(string key, Object value)
        {
            MapUri = value as string;
        }

        /// <summary>
        /// Created by InitializeTab; Activate adds this group and optionGroup to Tab, and
        /// Deactivate removes them.
        /// </summary>
        private RibbonGroup actionGroup;

        private RibbonGroup optionGroup;

        /// <summary>
        /// Set once Load has subscribed to changes of "MapUri".
        /// </summary>
        private bool notificationAdded;

        public RibbonView RibbonView
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters: base.Activate runs first, then the groups are built if needed and added
        /// to Tab, and Load fills the view last. Each activation adds the same group instances
        /// again after Deactivate removed them.
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            if (actionGroup == null)
            {
                InitializeTab();
            }

            Tab.Items.Add(actionGroup);
            Tab.Items.Add(optionGroup);

            Load();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Removes the same instances that Activate added. Clearing MapUriFrame collapses the
            // frame until Load runs Refresh again.
            Tab.Items.Remove(actionGroup);
            Tab.Items.Remove(optionGroup);

            MapUriFrame = string.Empty;
        }

        private void Refresh()
        {
            if (String.IsNullOrEmpty(MapUri))
            {
                return;
            }

            // A "local:" prefix, in any letter case, selects the image path. The frame address
            // becomes null so the image is visible, then the file is loaded into Image.
            if (MapUri.StartsWith("local:", StringComparison.OrdinalIgnoreCase))
            {
                MapUriFrame = null;

                LoadImageLocal();
            }
            else
            {
                if (!MapUri.Contains("."))
                {
                    MapUri = string.Format("http://maps.google.de/maps?q={0}&hl=de", MapUri);
                }
                else if (!MapUri.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    MapUri = "http://" + MapUri;
                }

                // Setting the frame address makes FrameVisible visible, which hides the image.
                MapUriFrame = MapUri;
            }
        }

        private void LoadImageLocal()
        {
            // ConvertToDisk turns the MapUri value into a disk path. A missing file sets the
            // not-found text, and an existing file is opened through an absolute Uri built from
            // that path.
            string path = Common.FileInfo.ConvertToDisk(MapUri);

            if (File.Exists(path))
            {
                Uri uri;
                if (Uri.TryCreate(path, UriKind.Absolute, out uri))
                {
                    try
                    {
                        // An unreadable file and an unsupported or corrupt image format all show
                        // the load error.
                        Image = new BitmapImage(uri);
                        // A loaded map clears the error of an earlier attempt.
                        ErrorText = null;
                    }
                    catch (Exception e) when (e is IOException || e is NotSupportedException || e is FileFormatException)
                    {
                        ErrorText = Resources.MapIOException;
                    }
                }
            }
            else
            {
                ErrorText = Resources.MapNotFound;
            }
        }

        private void Save()
        {
            Refresh();
            Service.Set("MapUri", MapUri);
        }

        private void ZoomMinus()
        {
            // Steps down to the next lower multiple of 25: 100 becomes 75, and 90 also becomes 75
            // since 90 % 25 is 15. A level of 10 would reach 0 and is then raised to 1, so this
            // command never leaves it below 1.
            ZoomLevel = ZoomLevel - (ZoomLevel % 25 == 0 ? 25 : ZoomLevel % 25);

            if (ZoomLevel < 1)
            {
                ZoomLevel = 1;
            }
        }

        private void ZoomPlus()
        {
            // Steps up to the next higher multiple of 25: 100 becomes 125, 90 becomes 100, and the
            // floor value 1 becomes 25. There is no upper limit here.
            ZoomLevel = ZoomLevel + (25 - ZoomLevel % 25);
        }

        private void Upload()
        {
            // Clearing the frame first hides it while the file picker and the upload run; the
            // picker takes its title and filter from resources.
            MapUriFrame = string.Empty;

            FileUploadResult result = SyncService.Upload(Resources.MapSelectFile, Resources.MapSelectFileFilter);

            // Warning, OverSized and OutOfSpace only show a message box and leave MapUri
            // unchanged. Succeeded and Similar both point MapUri at the uploaded file's local path
            // and save it, which also refreshes the display.
            switch (result.State)
            {
                case FileUploadState.Warning:
                    MessageBox.Show(Resources.UploadFailed, Resources.UploadFailed, MessageBoxIcon.Warning);
                    break;

                case FileUploadState.OverSized:
                    // The size message is formatted with the fixed value 1024.
                    MessageBox.Show(string.Format(Resources.InvalidFileSize, 1024), Resources.InvalidFileSizeCaption, MessageBoxIcon.Warning);
                    break;

                case FileUploadState.OutOfSpace:
                    MessageBox.Show(Resources.InvalidSpace, Resources.InvalidSpaceCaption, MessageBoxIcon.Warning);
                    break;

                case FileUploadState.Succeeded:
                    MapUri = result.File.LocalPath;

                    Save();
                    break;

                case FileUploadState.Similar:
                    MapUri = result.File.LocalPath;

                    Save();
                    break;
            }
        }
    }
}
