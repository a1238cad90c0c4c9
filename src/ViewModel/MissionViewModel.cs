/*
 * Wraps a Mission model for data binding. Each editable property writes through to the model and,
 * when AutoSave is on and the model reports IsDirty, saves it at once through MissionService.
 * Assigning Model rebuilds the Groups and Users wrappers around the mission's own lists, and model
 * change notifications for AlertCount and ChangeState are forwarded as AlertLabel and Icon.
 * Commands add the selected user or group, send alerts through MessageService after checks, and
 * post status reports to TeamSpeak.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MissionViewModel : SortableRepositoryItemViewModel<Mission>
    {
        /// <summary>
        /// This cache is static, so the configuration is read on the first access by any instance;
        /// later configuration changes are not seen until restart.
        /// </summary>
        private static Boolean? isSimpleMode;

        public Boolean AutoSave
        {
            // Saving on edit needs both the user setting and the package permission.
            get { return Configuration.AutoSave && PackageHelper.IsSaveMissionsEnabled; }
        }

        public Int32 Number
        {
            get { return this.Model.Number; }
            set
            {
                this.Model.Number = value;

                // The save runs only when the model reports unsaved changes, so assigning an
                // unchanged value does not trigger one.
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public String Dispo
        {
            get { return this.Model.Dispo; }
            set
            {
                this.Model.Dispo = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public String Caller
        {
            get { return this.Model.Caller; }
            set
            {
                this.Model.Caller = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public String Street
        {
            get { return this.Model.Street; }
            set
            {
                this.Model.Street = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public String City
        {
            get { return this.Model.City; }
            set
            {
                this.Model.City = value;
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }
        public String Object
        {
            get { return this.Model.Object; }
            set
            {
                this.Model.Object = value;
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public Keyword Keyword
        {
            get { return this.Model.Keyword; }
            set
            {
                // Once a keyword is set, a null value is ignored, so the keyword cannot be cleared
                // through this setter; null on a mission without a keyword still passes through.
                if (this.Model.Keyword != null && value == null)
                    return;

                this.Model.Keyword = value;
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public String Other
        {
            get { return this.Model.Other; }
            set
            {
                this.Model.Other = value;
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public Int32 Injured
        {
            get { return this.Model.Injured; }
            set
            {
                this.Model.Injured = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        public Boolean DangerToLife
        {
            get { return this.Model.DangerToLife; }
            set
            {
                this.Model.DangerToLife = value;
                
                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }
        
        public Boolean SpecialSignal
        {
            get { return this.Model.SpecialSignal; }
            set
            {
                this.Model.SpecialSignal = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }

        /// <summary>
        /// Groups and Users view the mission's own lists; AllGroups and AllUsers are the selection
        /// sources read by AddGroup and AddUser.
        /// </summary>
        public GroupRepositoryViewModel Groups { get; set; }
        public GroupRepositoryViewModel AllGroups { get; set; }

        public UserRepositoryViewModel Users { get; set; }
        public UserRepositoryViewModel AllUsers { get; set; }

        public KeywordRepositoryViewModel AllKeywords { get; set; }

        public Command AddUserCommand { get; private set; }
        public Command AddGroupCommand { get; private set; }

        public String AlertLabel
        {
            get
            {
                // An AlertCount of 0 gives "Alarm!", and 1 or more gives "Erneut alarmieren".
                if (this.AlertCount > 0)
                    return "Erneut alarmieren";

                return "Alarm!";
            }
        }

        public Int32 AlertCount
        {
            get { return this.Model.AlertCount; }
            set
            {
                this.Model.AlertCount = value;

                if (this.AutoSave && this.Model.IsDirty)
                    this.Service.Save(this.Model);
            }
        }


        private MessageService _NOTUSE_MessageService;
        /// <summary>
        /// The message service.
        /// </summary>
        public MessageService MessageService
        {
            get
            {
                // Resolved once for each instance and cached for later calls.
                if (this._NOTUSE_MessageService == null) {
                    this._NOTUSE_MessageService = ServiceFactory.Get<MessageService>();
                }
                return this._NOTUSE_MessageService;
            }
        }

        private MissionService _NOTUSE_Service;
        /// <summary>
        /// The service to look up missions.
        /// </summary>
        public MissionService Service
        {
            get
            {
                if (this._NOTUSE_Service == null) {
                    this._NOTUSE_Service = ServiceFactory.Get<MissionService>();
                }
                return this._NOTUSE_Service;
            }
        }


        private String _NOTUSE_StatusReport;
        public String StatusReport
        {
            get { return this._NOTUSE_StatusReport; }
            set
            {
                if (this._NOTUSE_StatusReport == value) {
                    return;
                }

                this._NOTUSE_StatusReport = value;
                this.OnPropertyChanged("StatusReport");
            }
        }


        public Command StatusReportSubmit { get; private set; }


        public override Mission Model
        {
            get { return base.Model; }
            set
            {
                // The value must not be null, because its Groups and Users lists are dereferenced
                // at once to build new wrappers.
                base.Model = value;

                this.Groups = new GroupRepositoryViewModel(this.Model.Groups);
                this.Users = new UserRepositoryViewModel(this.Model.Users);
            }
        }

        public BitmapImage Icon
        {
            get
            {
                // A new BitmapImage is created on each read; it is refreshed when ChangeState
                // changes.
                switch (this.Model.ChangeState)
                {
                    case ChangeState.Edited:
                        return new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/edit.png", UriKind.Absolute));
                    case ChangeState.New:
                        return new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/new.png", UriKind.Absolute));
                    default:
                        return new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/save.png", UriKind.Absolute));
                }
            }
        }

        public Boolean IsSimpleMode
        {
            get
            {
                if (isSimpleMode == null) {
                    var configurationService = ServiceFactory.Get<ConfigurationService>();
                    isSimpleMode = Boolean.TrueString.Equals(configurationService.Get(ConfigurationKey.IsSimpleRepository));
                }

                return isSimpleMode.Value;
            }
        }

        public MissionViewModel()
        {
            this.AddUserCommand = new Command(param => this.AddUser());
            this.AddGroupCommand = new Command(p => this.AddGroup());

            this.StatusReportSubmit = new Command(p => this.AlertTeamspeak());
        }

        protected override void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Base handling runs first; the switch only adds notifications for properties derived
            // from the model.
            base.Model_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "AlertCount":
                    this.OnPropertyChanged("AlertLabel");
                    break;

                case "ChangeState":
                    this.OnPropertyChanged("Icon");
                    break;
            }
        }

        private void AddUser()
        {
            // The Simple form of the selected user is added; with AutoSave on, the save runs even
            // when nothing was selected.
            if (this.AllUsers.Current != null)
                this.Users.Model.Add(this.AllUsers.Current.Model.Simple);

            if (this.AutoSave)
                this.Service.Save(this.Model);
        }

        private void AddGroup()
        {
            // The group is added in its SimpleWithSimpleUsers form.
            if (this.AllGroups.Current != null)
                this.Groups.Model.Add(this.AllGroups.Current.Model.SimpleWithSimpleUsers);

            if (this.AutoSave)
                this.Service.Save(this.Model);
        }

        public override void Delete()
        {
            // The repository delete only happens with AutoSave; otherwise only the base view-model
            // deletion runs.
            base.Delete();
            
            if (this.AutoSave)
                this.Service.Delete(this.Model);
        }

        public void Alert()
        {
            // A mission with no users and no groups is not alerted; a warning is shown instead.
            if (this.Users.Count == 0 && this.Groups.Count == 0) {
                MessageBox.Show(Resources.MissionWithoutUsers, Resources.MissionWithoutUsersTitle, MessageBoxIcon.Warning);
                return;
            }

            if (this.AlertCount > 0) {
                // The prompt shows the number of the coming alert, so with AlertCount 2 the text
                // is formatted with 3.
                if (System.Windows.MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Resources.Realert, this.AlertCount + 1),
                                    Resources.RealertCaption, MessageBoxButton.YesNo,
                                    MessageBoxImage.Question) != MessageBoxResult.Yes) {
                    return;
                }
            }

            // The counter is raised before sending, and through its setter this may save the
            // mission and update AlertLabel.
            this.AlertCount++;
            this.MessageService.Alert(this.Model);
        }

        private void AlertTeamspeak()
        {
            // The mission number goes as text, in PersonalOnly mode; clearing StatusReport
            // afterwards raises PropertyChanged so a bound input empties.
            this.MessageService.AlertTeamSpeak(this.StatusReport, this.Model.Number.ToString(), TeamspeakAlertMode.PersonalOnly);
            this.StatusReport = null;
        }

    }
}
