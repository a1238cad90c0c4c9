/*
 * Provides the missions ribbon tab: a command that creates a mission and one that raises an alert
 * for the current mission, next to the inherited save, refresh and option controls. On first
 * activation it takes the shared mission list from GlobalRepositoryCache. It subscribes to the
 * list's changes, its current-item changes and each mission's property changes, so the alert
 * button's label and enabled state follow the selected mission. Saving happens only when
 * PackageHelper.IsSaveMissionsEnabled is set; without it the option group and the save button are
 * collapsed.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MissionOverViewModel : HyperCacheRibbonTabViewModel<MissionService>
    {
        private RibbonGroup alertGroup;

        public MissionRepositoryViewModel Missions
        {
            get;
            private set;
        }

        public Command NewMissionCommand
        {
            get;
            private set;
        }

        public Command AlertCommand
        {
            get;
            private set;
        }

        public UserRepositoryViewModel AllUsers
        {
            get
            {
                return Missions.AllUsers;
            }
        }

        /// <summary>
        /// Shows the fixed label while there is no list or no current mission, and otherwise the
        /// current mission's own label. It is re-announced when Current changes or when that
        /// mission's AlertLabel changes.
        /// </summary>
        public String AlertLabel
        {
            get
            {
                if (Missions != null
                    && Missions.Current != null)
                    return Missions.Current.AlertLabel;

                return "Alarm!";
            }
        }

        /// <summary>
        /// The alert button is bound one way to this property, so it is enabled only while a
        /// mission is current.
        /// </summary>
        public Boolean IsAlertButtonEnabled
        {
            get
            {
                return Missions != null
                    && Missions.Current != null;
            }
        }

        /// <summary>
        /// Chosen once in the constructor from the signed-in user's delete right; it raises no
        /// change notice.
        /// </summary>
        public Visibility DeleteButtonVisibility
        {
            get;
            private set;
        }

        public MissionOverViewModel()
            : base()
        {
            DisplayName = "Einsätze";

            NewMissionCommand = new Command(delegate (object param)
            {
                NewMission();
            });

            AlertCommand = new Command(delegate (object param)
            {
                Alert();
            });

            AuthenticationService authenticationService = ServiceFactory.Get<AuthenticationService>();
            DeleteButtonVisibility = authenticationService.Authentication.User.Rights.Contains(Right.DeleteMission) ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void InitializeTab()
        {
            // base.InitializeTab runs first. The lines after it add to actionGroup and set
            // optionGroup and saveButton, none of which this class creates.
            base.InitializeTab();
            RibbonButton newMissionButton = new RibbonButton();
            newMissionButton.Label = "Neuer Einsatz";
            newMissionButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
            newMissionButton.Command = NewMissionCommand;

            actionGroup.Items.Add(newMissionButton);

            alertGroup = new RibbonGroup();
            alertGroup.Header = "Alarm!";

            RibbonButton alertButton = new RibbonButton();

            // Both bindings use this view model as their source, so the later OnPropertyChanged
            // calls for AlertLabel and IsAlertButtonEnabled update the button.
            Binding labelBinding = new Binding("AlertLabel");
            labelBinding.Source = this;
            alertButton.SetBinding(RibbonButton.LabelProperty, labelBinding);

            alertButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/alert.png"));

            Binding enabledBinding = new Binding("IsAlertButtonEnabled");
            enabledBinding.Source = this;
            enabledBinding.Mode = BindingMode.OneWay;

            alertButton.SetBinding(RibbonButton.IsEnabledProperty, enabledBinding);

            alertButton.Command = AlertCommand;

            alertGroup.Items.Add(alertButton);

            // One visibility value hides both the option group and the save button when saving
            // missions is not enabled.
            Visibility groupVisibility = PackageHelper.IsSaveMissionsEnabled ? Visibility.Visible : Visibility.Collapsed;
            optionGroup.Visibility = groupVisibility;
            saveButton.Visibility = groupVisibility;
        }

        public override void Activate()
        {
            // Returns early when the inherited isActivated flag is already set, so a repeated
            // Activate adds neither the alert group nor the event handlers a second time.
            if (isActivated)
            {
                return;
            }

            base.Activate();

            // Missions is taken from the cache once and kept. The subscriptions below happen only
            // on that first pass, so they are not doubled by later activations.
            if (Missions == null)
            {
                Missions = GlobalRepositoryCache.MissionViewModel;
                foreach (MissionViewModel item in Missions)
                {
                    item.PropertyChanged += new PropertyChangedEventHandler(Mission_PropertyChanged);
                }

                Missions.PropertyChanged += new PropertyChangedEventHandler(Missions_PropertyChanged);

                Missions.CollectionChanged += new NotifyCollectionChangedEventHandler(Missions_CollectionChanged);
            }

            Tab.Items.Add(alertGroup);
        }

        private void Missions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Current")
            {
                OnPropertyChanged("AlertLabel");
                OnPropertyChanged("IsAlertButtonEnabled");
            }
        }

        private void Missions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only added items receive the property handler, so alert label changes of new
            // missions also reach AlertLabel.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object newItem in e.NewItems)
                {
                    if (newItem is MissionViewModel)
                    {
                        (newItem as MissionViewModel).PropertyChanged += new PropertyChangedEventHandler(Mission_PropertyChanged);
                    }
                }
            }

            // The enabled state is re-announced here only while the list holds zero or one
            // mission; with more missions it relies on the Current notice from
            // Missions_PropertyChanged.
            if (Missions.Count <= 1)
            {
                OnPropertyChanged("IsAlertButtonEnabled");
            }
        }

        private void Mission_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AlertLabel")
            {
                OnPropertyChanged("AlertLabel");
            }
        }

        /// <summary>
        /// Does nothing unless saving missions is enabled. Otherwise base.Save runs first, then the
        /// whole repository is saved through the service when the list's model is a
        /// MissionRepository.
        /// </summary>
        protected override void Save()
        {
            if (!PackageHelper.IsSaveMissionsEnabled)
                return;

            base.Save();

            if (Missions.Model is MissionRepository)
            {
                Service.Save(Missions.Model as MissionRepository);
            }
        }

        private void NewMission()
        {
            AuthenticationService authenticationService = ServiceFactory.Get<AuthenticationService>();

            // Adds an empty mission under the signed-in user's name. It is saved at once only when
            // AutoSave and the package flag are both on.
            Mission mission = (Missions.Model as MissionRepository).AddEmpty(authenticationService.Credentials.User.Name);

            if (AutoSave && PackageHelper.IsSaveMissionsEnabled)
            {
                Service.Save(mission);
            }
        }

        private void Alert()
        {
            // ResetFocusForRibbonButton runs before the alert, and the alert is skipped when no
            // mission is current.
            ResetFocusForRibbonButton();

            if (Missions.Current != null)
            {
                Missions.Current.Alert();
            }
        }

        protected override void Refresh()
        {
            // Asks the service for the mission list, passing true.
            Service.GetList(true);
        }
    }
}
