/*
 * Lets the user pick which audio file is configured for each of four configuration keys: Alarm,
 * FmsKey, Fms and Respiration. It is a ribbon-tab sub view model. On every Activate it adds a
 * ribbon group with a save button to the hosting Tab. On the first Activate only, it also takes
 * the shared audio-file collection from GlobalRepositoryCache and derives the visibility flags and
 * the save button's enabled state. Each sound property lazily loads its selection by reading the
 * stored path from ConfigurationService and indexing that collection with it. Save writes each
 * selection's LocalPath back under its key. Activate has to run before any sound property is read,
 * because the getters index AllSounds.
 */
using System;
using System.Collections.Generic;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Workspace.ViewModel;
using System.Windows;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class SoundsSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        #region Properties

        public Command SaveCommand { get; private set; }

        /// <summary>
        /// Resolved from ServiceFactory on every access rather than held in a field.
        /// </summary>
        public ConfigurationService Service
        {
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        public AudioFileRepositoryViewModel AllSounds { get; private set; }

        AudioFileViewModel _NOTUSE_MelderSound;
        public AudioFileViewModel MelderSound
        {
            get
            {
                // A null field means the sound is not yet loaded. The first read fetches the
                // stored value for ConfigurationKey.Alarm and uses it as the index into AllSounds.
                // Later reads return the cached entry until the setter replaces it.
                if (_NOTUSE_MelderSound == null)
                {
                    var melder = Service.Get(ConfigurationKey.Alarm);
                    _NOTUSE_MelderSound = AllSounds[melder];
                }
                return _NOTUSE_MelderSound;
            }
            set
            {
                // Assigning the same instance again returns early, so no PropertyChanged is
                // raised.
                if (_NOTUSE_MelderSound == value) return;
                _NOTUSE_MelderSound = value;
                OnPropertyChanged("MelderSound");
            }
        }

        AudioFileViewModel _NOTUSE_FMSKeySound;
        public AudioFileViewModel FMSKeySound
        {
            get
            {
                // Same lazy load as MelderSound, keyed by ConfigurationKey.FmsKey.
                if (_NOTUSE_FMSKeySound == null)
                {
                    var fMS = Service.Get(ConfigurationKey.FmsKey);
                    _NOTUSE_FMSKeySound = AllSounds[fMS];
                }
                return _NOTUSE_FMSKeySound;
            }
            set
            {
                if (_NOTUSE_FMSKeySound == value) return;
                _NOTUSE_FMSKeySound = value;
                OnPropertyChanged("FMSKeySound");
            }
        }

        AudioFileViewModel _NOTUSE_FMSStateSound;
        public AudioFileViewModel FMSStateSound
        {
            get
            {
                // Same lazy load, keyed by ConfigurationKey.Fms.
                if (_NOTUSE_FMSStateSound == null)
                {
                    var fMS = Service.Get(ConfigurationKey.Fms);
                    _NOTUSE_FMSStateSound = AllSounds[fMS];
                }
                return _NOTUSE_FMSStateSound;
            }
            set
            {
                if (_NOTUSE_FMSStateSound == value) return;
                _NOTUSE_FMSStateSound = value;
                OnPropertyChanged("FMSStateSound");
            }
        }

        AudioFileViewModel _NOTUSE_RespirationSound;
        public AudioFileViewModel RespirationSound
        {
            get
            {
                // Same lazy load, keyed by ConfigurationKey.Respiration.
                if (_NOTUSE_RespirationSound == null)
                {
                    var fMS = Service.Get(ConfigurationKey.Respiration);
                    _NOTUSE_RespirationSound = AllSounds[fMS];
                }
                return _NOTUSE_RespirationSound;
            }
            set
            {
                if (_NOTUSE_RespirationSound == value) return;
                _NOTUSE_RespirationSound = value;
                OnPropertyChanged("RespirationSound");
            }
        }


        /// <summary>
        /// Each reset action routes its argument through the matching property setter, so
        /// PropertyChanged fires just as it does for a direct assignment.
        /// </summary>
        public Action<AudioFileViewModel> ResetMelderSoundAction { get; private set; }

        public Action<AudioFileViewModel> ResetFMSKeySoundAction { get; private set; }

        public Action<AudioFileViewModel> ResetFMSStateSoundAction { get; private set; }

        public Action<AudioFileViewModel> ResetRespirationSoundAction { get; private set; }

        /// <summary>
        /// Assigned only in Activate, on the first activation.
        /// </summary>
        public Visibility LowSpaceVisibility { get; private set; }

        public Visibility NoFilesVisibility { get; private set; }

        public Visibility RespirationVisibility
        {
            // Recomputed on every read from PackageHelper.IsRespirationEnabled.
            get { return PackageHelper.IsRespirationEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion
        #region Constructors

        public SoundsSetupViewModel()
        {
            SaveCommand = new Command(p => Save());

            ResetMelderSoundAction = a => MelderSound = a;
            ResetFMSKeySoundAction = a => FMSKeySound = a;
            ResetFMSStateSoundAction = a => FMSStateSound = a;
            ResetRespirationSoundAction = a => RespirationSound = a;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Created once by InitializeTab and reused; every later activation re-adds the same group
        /// instance.
        /// </summary>
        RibbonGroup actionGroup;
        RibbonButton saveButton;

        void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";
            saveButton = new RibbonButton();
            saveButton.Label = "Speichern";
            saveButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            saveButton.Command = SaveCommand;
            actionGroup.Items.Add(saveButton);
        }

        public void Activate()
        {
            if (actionGroup == null) InitializeTab();
            Tab.Items.Add(actionGroup);
            // AllSounds doubles as the first-activation flag. Once it is set, Activate only
            // re-adds the ribbon group.
            if (AllSounds != null) return;

            AllSounds = GlobalRepositoryCache.AudioFilesViewModel;

            // A collection count of 0 or 1 makes NoFilesVisibility Visible; 2 or more collapses
            // it. The same threshold decides whether the save button is enabled.
            NoFilesVisibility = AllSounds.Count > 1 ? Visibility.Collapsed : Visibility.Visible;

            // Visible when FreeSpace is 1 or less, collapsed above that.
            LowSpaceVisibility = GlobalRepositoryCache.FileInfoViewModel.FreeSpace > 1 ? Visibility.Collapsed : Visibility.Visible;
            saveButton.IsEnabled = AllSounds.Count > 1;
        }

        public void Deactivate()
        {
            // Only detaches the group; the group and the loaded sounds stay for the next Activate.
            Tab.Items.Remove(actionGroup);
        }

        public RibbonTab Tab { get; set; }
        public LstWindowViewModel LstViewModel { get; set; }
        public RibbonView RibbonView { get; set; }

        /// <summary>
        /// Reading each property triggers its lazy load if it was never read. A key the user did
        /// not change is therefore written with the LocalPath of the entry found for its stored
        /// value.
        /// </summary>
        void Save()
        {
            Service.Set(ConfigurationKey.Alarm, MelderSound.LocalPath);
            Service.Set(ConfigurationKey.FmsKey, FMSKeySound.LocalPath);
            Service.Set(ConfigurationKey.Fms, FMSStateSound.LocalPath);
            Service.Set(ConfigurationKey.Respiration, RespirationSound.LocalPath);
        }
        #endregion
    }
}
