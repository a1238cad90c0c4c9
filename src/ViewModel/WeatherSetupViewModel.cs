using System;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Das ViewModel der Wetter-Einstellungen
    /// </summary>
    class WeatherSetupViewModel : LstWindowWorkspaceViewModel, IRibbonTabSubViewModel
    {
        /// <summary>
        /// Die RibbonButtons für diese ViewModel
        /// </summary>
        RibbonGroup actionGroup;

        /// <summary>
        /// Das Command für den Speichern Befehl
        /// </summary>
        public Command SaveCommand { get; private set; }

        /// <summary>
        /// Ein interner Wert für <see cref="IsAutomatic"/>
        /// </summary>
        bool _NOTUSE_IsAutomatic;

        /// <summary>
        /// Ein interner Wert für <see cref="IsLocal"/>
        /// </summary>
        bool _NOTUSE_IsLocal;

        /// <summary>
        /// Ein interner Wert für <see cref="IsCustom"/>
        /// </summary>
        bool _NOTUSE_IsCustom;

        /// <summary>
        /// Ein interner Wert für <see cref="Local"/>
        /// </summary>
        string _NOTUSE_Local;

        /// <summary>
        /// Gibt an ob die Automatische Funktion aktiv ist oder nicht
        /// </summary>
        public bool IsAutomatic
        {
            get
            {
                return this._NOTUSE_IsAutomatic;
            }
            set
            {
                if (this._NOTUSE_IsAutomatic == value)
                {
                    return;
                }

                this._NOTUSE_IsAutomatic = value;

                OnPropertyChanged("IsAutomatic");
            }
        }

        /// <summary>
        /// Gibt an ob die Lokale Funktion aktiv ist oder nicht
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return this._NOTUSE_IsLocal;
            }
            set
            {
                if (this._NOTUSE_IsLocal == value)
                {
                    return;
                }

                this._NOTUSE_IsLocal = value;

                OnPropertyChanged("IsLocal");
            }
        }

        /// <summary>
        /// Gibt an ob die Eigene Funktion aktiv ist oder nicht
        /// </summary>
        public bool IsCustom
        {
            get
            {
                return this._NOTUSE_IsCustom;
            }
            set
            {
                if (this._NOTUSE_IsCustom == value)
                {
                    return;
                }

                this._NOTUSE_IsCustom = value;

                OnPropertyChanged("IsCustom");
            }
        }

        /// <summary>
        /// Ein Ort wenn <see cref="IsLocal"/> aktiv ist
        /// </summary>
        public string Local
        {
            get
            {
                return this._NOTUSE_Local;
            }
            set
            {
                if (this._NOTUSE_Local == value)
                {
                    return;
                }

                this._NOTUSE_Local = value;

                OnPropertyChanged("Local");
            }
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="WeatherSetupViewModel"/>-Klasse
        /// </summary>
        public WeatherSetupViewModel()
        {
            // The command parameter is ignored.
            this.SaveCommand = new Command(delegate(object p)
            {
                Save();
            });
        }

        /// <summary>
        /// Initialisiert das Programm
        /// </summary>
        protected override void InitializeTab()
        {
            base.InitializeTab();

            // Built once here. Activate adds this group to the tab and Deactivate removes it
            // again.
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            RibbonButton saveButton = new RibbonButton();
            saveButton.Label = "Speichern";
            saveButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            saveButton.Command = this.SaveCommand;

            this.actionGroup.Items.Add(saveButton);
        }

        #region Do Commands

        /// <summary>
        /// Speichert die änderungen
        /// </summary>
        void Save()
        {
            base.ResetFocusForRibbonButton();

            // If several flags are set, Local wins over Custom and Custom wins over Automatic. If
            // none is set, Automatic is used.
            WeatherMode mode = WeatherMode.Automatic;

            if (IsLocal)
            {
                mode = WeatherMode.Local;
            }
            else if (IsCustom)
            {
                mode = WeatherMode.Custom;
            }

            WeatherService service = ServiceFactory.Get<WeatherService>();

            // Local mode is stored through SetLocal with the place, not through SetMode, so mode
            // only matters in the other branch.
            if (IsLocal)
            {
                service.SetLocal(Local);                
            }
            else
            {
                service.SetMode(mode);                
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Überschrieben von <see cref="WindowViewModel"/>
        /// </summary>
        public override void Activate()
        {
            // Returns early when already active, so the action group is not added to the tab a
            // second time.
            if (this.isActivated)
            {
                return;
            }

            base.Activate();

            this.Tab.Items.Add(this.actionGroup);

            WeatherService service = ServiceFactory.Get<WeatherService>();

            // All three flags are cleared, then exactly one is set true from the stored mode. Any
            // mode other than Local or Custom shows as automatic. The place is only read back in
            // Local mode.
            IsAutomatic = IsLocal = IsCustom = false;
            switch(service.GetMode())
            {
                case WeatherMode.Local:
                {
                    IsLocal = true;
                    Local = service.GetLocal();
                    break;
                }
                case WeatherMode.Custom:
                {
                    IsCustom = true;
                    break;
                }
                default:
                {
                    IsAutomatic = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Überschrieben von <see cref="WindowViewModel"/>
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();

            // Removes the group added in Activate, so the tab does not keep it after leaving.
            this.Tab.Items.Remove(actionGroup);
        }

        /// <summary>
        /// Gibt die aktive Instanz dieses <see cref="WorkspaceViewModel"/>'s zurück
        /// </summary>
        public RibbonView RibbonView { get; set; }

        #endregion
    }
}
