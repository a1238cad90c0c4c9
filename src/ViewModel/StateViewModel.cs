/*
 * Provides view models for two parallel state lists, plain states and Lst states, plus a
 * ribbon-tab sub view model that edits both. The two repository view models wrap their
 * repositories and forward AddEmpty only when the wrapped model has the expected repository type.
 * On first Activate, StateSetupViewModel takes both collections from GlobalRepositoryCache. On
 * every Activate it installs a ribbon group with Save and new-Lst-state buttons, and Save hands
 * each repository to its own service. StateViewModel wraps one State for binding. It converts the
 * stored color string to a brush and back, and keeps Sound in step with the model's stored sound
 * path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Workspace.ViewModel;
using System.Windows;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class LstStateRepositoryViewModel : EntityRepositoryViewModel<State, LstStateViewModel>
    {
        public LstStateRepositoryViewModel(LstStateRepository repository)
            : base(repository) { }

        public void AddEmpty()
        {
            // The type check makes AddEmpty do nothing when Model holds some other repository
            // type.
            if (this.Model is LstStateRepository)
            {
                ((LstStateRepository)this.Model).AddEmpty();
            }
        }
    }

    /// <summary>
    /// Adds no members over StateViewModel; it serves as the item type of
    /// LstStateRepositoryViewModel.
    /// </summary>
    class LstStateViewModel : StateViewModel
    {
        public LstStateViewModel() : base() { }
    }

    class StateRepositoryViewModel : EntityRepositoryViewModel<State, StateViewModel>
    {
        public StateRepositoryViewModel(StateRepository repository)
            : base(repository) { }


        public void AddEmpty()
        {
            if (Model is StateRepository)
            {
                (Model as StateRepository).AddEmpty();
            }
        }
    }

    class StateSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        #region Properties

        public StateRepositoryViewModel States { get; set; }

        public LstStateRepositoryViewModel LstStates { get; set; }

        #endregion

        #region Methods

        RibbonGroup actionGroup;

        /// <summary>
        /// The new-state button calls LstStates.AddEmpty. Activate loads LstStates right after
        /// building the group, so it is set before any click.
        /// </summary>
        void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            var saveButton = new RibbonButton();
            saveButton.Label = "Speichern";
            saveButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            saveButton.Command = new Command((p) => Save());
            actionGroup.Items.Add(saveButton);

            var lstButton = new RibbonButton();
            lstButton.Label = "Neuer LST-Status";
            lstButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
            lstButton.Command = new Command((p) => LstStates.AddEmpty());
            actionGroup.Items.Add(lstButton);

        }

        public void Activate()
        {
            if (actionGroup == null) InitializeTab();
            Tab.Items.Add(actionGroup);
            // LstStates acts as the first-activation flag, and States is always loaded alongside
            // it. Later activations only re-add the ribbon group.
            if (LstStates != null) return;
            States = GlobalRepositoryCache.StateViewModel;
            LstStates = GlobalRepositoryCache.LstStateViewModel;
        }

        public void Deactivate()
        {
            Tab.Items.Remove(actionGroup);
        }

        public RibbonTab Tab { get; set; }
        public LstWindowViewModel LstViewModel { get; set; }
        public RibbonView RibbonView { get; set; }

        /// <summary>
        /// Each repository is unwrapped from its view model by an as-cast and passed whole to its
        /// service; plain states are saved before Lst states.
        /// </summary>
        void Save()
        {
            ServiceFactory.Get<StateService>().Save(States.Model as StateRepository);
            ServiceFactory.Get<LstStateService>().Save(LstStates.Model as LstStateRepository);
        }
        #endregion
    }

    class StateViewModel : SortableRepositoryItemViewModel<State>
    {
        public StateViewModel()
            : base()
        {
            // AllSounds is assigned here so the Model setter can index it as soon as a model is
            // set.
            AllFunctions = new LocalizedEnum<SpecialFunction>(Resources.ResourceManager).AllItems;
            AllSounds = GlobalRepositoryCache.AudioFilesViewModel;
        }

        public override State Model
        {
            get
            {
                return base.Model;
            }
            set
            {
                base.Model = value;
                // After the base stores the model, Sound is looked up by the model's stored path.
                // Setting a null model leaves the previous Sound in place.
                if (value != null)
                {
                    Sound = AllSounds[Model.Sound];
                }
            }
        }

        public AudioFileRepositoryViewModel AllSounds { get; private set; }

        public string Name
        {
            get { return Model.Name; }
            set { Model.Name = value; }
        }

        public string Description
        {
            get { return Model.Description; }
            set { Model.Description = value; }
        }

        AudioFileViewModel _NOTUSE_Sound;
        public AudioFileViewModel Sound
        {
            get { return _NOTUSE_Sound; }
            // Also writes value.LocalPath into Model.Sound. If the model raises a change for
            // Sound, Model_PropertyChanged looks the entry up again and assigns it here.
            set { _NOTUSE_Sound = value; Model.Sound = value.LocalPath; }
        }

        public bool AutoSave
        {
            get { return Configuration.AutoSave; }
        }


        public System.Windows.Media.Brush Color
        {
            get
            {
                try
                {
                    // A null or empty color yields null, and so does a string that makes
                    // BrushConverter throw FormatException. For example, "#FF0000" converts to a
                    // red solid brush.
                    if (!string.IsNullOrEmpty(Model.Color))
                        return new System.Windows.Media.BrushConverter().ConvertFromString(Model.Color) as System.Windows.Media.Brush;
                }
                catch (FormatException) { }
                return null;
            }
            set
            {
                // Only solid-color brushes are stored, as their converter string (an opaque red
                // brush becomes "#FFFF0000"). Any other brush type, or null, clears the color.
                if (value is System.Windows.Media.SolidColorBrush == false)
                    Model.Color = null;
                else
                    Model.Color = new System.Windows.Media.BrushConverter().ConvertToString(value);
            }
        }

        /// <summary>
        /// Exposes the raw color string. A model "Color" change raises PropertyChanged for this
        /// property in Model_PropertyChanged.
        /// </summary>
        public string ColorString
        {
            get { return Model.Color; }
            set { Model.Color = value; }
        }

        public Dictionary<SpecialFunction, string> AllFunctions { get; private set; }

        public KeyValuePair<SpecialFunction, string> SpecialFunction
        {
            // Pairs the stored enum value with its localized text from AllFunctions; the setter
            // keeps only the Key.
            get { return new KeyValuePair<SpecialFunction, string>(Model.SpecialFunction, AllFunctions[Model.SpecialFunction]); }
            set { Model.SpecialFunction = value.Key; }
        }

        protected override void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Color":
                    OnPropertyChanged("ColorString");
                    break;
                case "Sound":
                    Sound = AllSounds[Model.Sound];
                    break;
            }
            // The base handler runs for every property, after the Color and Sound cases above.
            base.Model_PropertyChanged(sender, e);
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override string ToString()
        {
            // Reads Model.Name, so it needs a model to be set.
            return Name;
        }
    }
}
