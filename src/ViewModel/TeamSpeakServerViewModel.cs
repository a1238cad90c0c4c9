/*
 * Drives a step-by-step wizard for setting up a TeamSpeak server connection, loading and saving
 * its settings in ConfigurationService under keys built from the subclass's SavePrefix. Subclasses
 * fill Actions with TeamSpeakAction steps. NextAction picks the step to show, and
 * BeginExecuteStepAction runs that step's Validate and Action on a background task and moves on
 * when they succeed. Back and Reset clear Succeded flags so steps can be visited again. While
 * IsInitialRun holds, steps are chained automatically until one fails or the last one is reached;
 * the Validate, Test and LoadPorts helpers return bool and write problems to Error.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Workspace.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Generic over the model so each TeamSpeak server variant can reuse the wizard; TModel needs a
    /// parameterless constructor because the constructor below creates the model itself.
    /// </summary>
    internal abstract class TeamSpeakServerViewModel<TModel> : GenericViewModel<TModel>
        where TModel : TeamSpeakServer, new()
    {
        /// <summary>
        /// Index into Actions of the step being shown; it changes only through the Step setter.
        /// </summary>
        private int _Step;
        private bool _IsEnabled;
        private string _StepText;
        private string _StepAction;
        private string _StepTitle;
        private bool _ShowExpertSettings;
        private bool _IsManualPort;
        private string _Error;
        private string _Hint;

        /// <summary>
        /// Creates a new instance of <see cref="TeamSpeakServerViewModel{TModel}"/>.
        /// </summary>
        public TeamSpeakServerViewModel()
        {
            // The model has to exist before the assignments below, because every one of them
            // writes through to it.
            Model = new TModel();

            Actions = new List<TeamSpeakAction>();

            // SavePrefix is read here, during base construction, so an override must not depend on
            // state set in a subclass constructor; Save writes the same keys back.
            this.Server = Service.Get(SavePrefix + "Server");
            this.User = Service.Get(SavePrefix + "User");
            this.Password = Service.Get(SavePrefix + "Password");

            var port = Service.Get(SavePrefix + "Port");
            // A missing or non-numeric stored port becomes 0, which ValidatePort later rejects;
            // for example a stored "abc" gives Port 0.
            if (string.IsNullOrEmpty(port) || !int.TryParse(port, out var parsedPort))
            {
                this.Port = 0;
            }
            else
            {
                this.Port = parsedPort;
            }

            var queryPort = Service.Get(SavePrefix + "QueryPort");
            // Unlike Port, a missing or unparsable query port leaves the model's own QueryPort
            // value in place.
            if (!string.IsNullOrEmpty(queryPort) && int.TryParse(queryPort, out var qp))
            {
                this.QueryPort = qp;
            }

            // Only the exact, case-sensitive string "True", which is what Save writes for true,
            // turns the server on; "true" or a missing value leaves it inactive.
            this.IsActive = bool.TrueString.Equals(Service.Get(SavePrefix + "IsActive"));

            // ChangeCommand restarts the whole wizard through Reset, and BackCommand reopens the
            // step before the first unfinished one.
            StepCommand = new Command(ExecuteStepAction);
            ChangeCommand = new Command((p) => { Reset(); });
            BackCommand = new Command((p) => { Back(); });

            // Starts in auto-advance mode; reaching the last step, a failure or Reset switches it
            // off.
            IsInitialRun = true;
        }

        /// <summary>
        /// The <see cref="QUAREFEN.Funkspiel.Client.Services.ConfigurationService"/>.
        /// </summary>
        public ConfigurationService Service
        {
            // Looked up through ServiceFactory on every access rather than cached.
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        /// <summary>
        /// Gets or Sets the name of the server 'TS3 -> *:9987'.
        /// </summary>
        public string Server
        {
            get { return Model.Server; }
            set
            {
                if (Model.Server == value) { return; }
                Model.Server = value;
            }
        }

        /// <summary>
        /// Gets or Sets the user name.
        /// </summary>
        public virtual string User
        {
            get { return Model.User; }
            set { Model.User = value; }
        }

        /// <summary>
        /// Gets or Sets the password.
        /// </summary>
        public virtual string Password
        {
            get { return Model.Password; }
            set { Model.Password = value; }
        }

        /// <summary>
        /// Gets all possible ports.
        /// </summary>
        public ReadOnlyCollection<int> Ports
        {
            get { return Model.Ports; }
        }

        /// <summary>
        /// Gets or Sets the port.
        /// </summary>
        public int Port
        {
            get { return Model.Port; }
            set { Model.Port = value; }
        }

        /// <summary>
        /// Gets or Sets the isActive.
        /// </summary>
        public bool IsActive
        {
            get { return Model.IsActive; }
            set { Model.IsActive = value; }
        }

        /// <summary>
        /// Gets or Sets the query port.
        /// </summary>
        public int QueryPort
        {
            get { return Model.QueryPort; }
            set { Model.QueryPort = value; }
        }

        /// <summary>
        /// Gets the current step.
        /// </summary>
        public int Step
        {
            get { return _Step; }
            protected set
            {
                // Re-enables interaction on every assignment, even when the index does not change,
                // so showing a step always unlocks the view.
                IsEnabled = true;

                if (_Step == value) { return; }

                _Step = value;
                OnPropertyChanged(nameof(Step));
            }
        }

        /// <summary>
        /// Gets or Sets an value indicating wheter the user can interact.
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            protected set
            {
                if (_IsEnabled == value) { return; }

                _IsEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Gets or Sets the current step.
        /// </summary>
        public string StepTitle
        {
            get { return _StepTitle; }
            protected set
            {
                if (_StepTitle == value) { return; }

                _StepTitle = value;
                OnPropertyChanged(nameof(StepTitle));
            }
        }

        /// <summary>
        /// Gets or Sets the name of the current step.
        /// </summary>
        public string StepAction
        {
            get { return _StepAction; }
            protected set
            {
                if (_StepAction == value) { return; }

                _StepAction = value;
                OnPropertyChanged(nameof(StepAction));
            }
        }

        /// <summary>
        /// Gets or Sets the hint.
        /// </summary>
        public string Hint
        {
            get { return _Hint; }
            protected set
            {
                if (_Hint == value) { return; }

                _Hint = value;
                OnPropertyChanged(nameof(Hint));
            }
        }

        /// <summary>
        /// Gets or Sets the current step text.
        /// </summary>
        public string StepText
        {
            get { return _StepText; }
            protected set
            {
                if (_StepText == value) { return; }

                _StepText = value;
                OnPropertyChanged(nameof(StepText));
            }
        }

        /// <summary>
        /// Gets the error that occurred.
        /// </summary>
        public string Error
        {
            get { return _Error; }
            protected set
            {
                if (_Error == value) { return; }

                _Error = value;
                OnPropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// Gets or Sets the value indicating wheter this is the initial run.
        /// </summary>
        public bool IsInitialRun { get; private set; }

        /// <summary>
        /// Gets the command that execute the current step.
        /// </summary>
        public Command StepCommand { get; private set; }

        /// <summary>
        /// Gets the command that resets all steps.
        /// </summary>
        public Command ChangeCommand { get; private set; }

        /// <summary>
        /// Gets the command that test the connection
        /// </summary>
        public Command TestCommand { get; private set; }

        /// <summary>
        /// Gets the command that go back.
        /// </summary>
        public Command BackCommand { get; private set; }

        /// <summary>
        /// Gets or sets the collection of all steps
        /// </summary>
        protected List<TeamSpeakAction> Actions { get; private set; }

        /// <summary>
        /// Gets or sets current <see cref="TeamSpeakAction"/>.
        /// </summary>
        protected TeamSpeakAction CurrentAction { get; private set; }

        /// <summary>
        /// Gets or sets the expert settings.
        /// </summary>
        public bool ShowExpertSettings
        {
            get { return _ShowExpertSettings; }
            set
            {
                if (_ShowExpertSettings == value) { return; }
                _ShowExpertSettings = value;
                OnPropertyChanged(nameof(ShowExpertSettings));
            }
        }

        /// <summary>
        /// Gets or sets the value indicating wheter the user has to set the port manually.
        /// </summary>
        public bool IsManualPort
        {
            get { return _IsManualPort; }
            set
            {
                if (_IsManualPort == value) { return; }
                _IsManualPort = value;
                OnPropertyChanged(nameof(IsManualPort));
            }
        }

        /// <summary>
        /// Key prefix for this variant's stored settings, used by both the constructor and Save.
        /// </summary>
        protected abstract string SavePrefix { get; }

        /// <summary>
        /// Back
        /// </summary>
        protected void Back()
        {
            // Finds the first step that has not succeeded, clears the step before it and shows it
            // again through NextAction. Example: steps 0 and 1 are done and 2 is pending, so step
            // 1 is cleared and shown. If step 0 is pending, or every step has succeeded, nothing
            // changes.
            for (int i = 0; i < Actions.Count; i++)
            {
                if (!Actions[i].Succeded)
                {
                    if (i - 1 < 0)
                    {
                        break;
                    }

                    Actions[i - 1].Succeded = false;
                    NextAction();
                    return;
                }
            }
        }

        /// <summary>
        /// Starts the next action
        /// </summary>
        protected void NextAction()
        {
            // Walks Actions in order and picks the first step that has not succeeded and is either
            // needed on the initial run or runs after it; if the loop gets that far, the last step
            // is picked regardless. Example on an initial run: A is done and skipped, B is not
            // needed initially and is marked succeeded, and C, the last step, is shown with
            // IsInitialRun now false.
            for (var i = 0; i < Actions.Count; i++)
            {
                var action = Actions[i];

                // Ending the initial run before the check means the last step is never executed
                // automatically and always waits for the user.
                if (i == Actions.Count - 1)
                {
                    IsInitialRun = false;
                }

                // && binds tighter than ||, so the last step is chosen whatever its Succeded flag
                // says.
                if (!action.Succeded &&
                    (action.IsInitialNeeded || !IsInitialRun) ||
                    i == Actions.Count - 1)
                {
                    CurrentAction = action;
                    Step = i;
                    StepAction = action.Name;
                    Hint = action.Text;
                    // Clears the previous step's progress text and error before the new step is
                    // shown.
                    StepText = null;
                    StepTitle = action.Title;
                    Error = null;

                    // Preload steps start their Action in the background straight away; other
                    // steps run automatically only during the initial run and otherwise wait for
                    // StepCommand.
                    if (action.IsPreLoad)
                    {
                        Task.Factory.StartNew(() => PreLoad(action));
                    }
                    else
                    {
                        if (IsInitialRun)
                        {
                            ExecuteStepAction(null);
                        }
                    }

                    break;
                }

                // Steps passed over during the initial run are counted as done, so later passes
                // skip them.
                if (IsInitialRun)
                {
                    action.Succeded = true;
                }
            }
        }

        /// <summary>
        /// Executes pre-loading. Not related to LoadIsBusy
        /// </summary>
        /// <param name="action">The action.</param>
        protected void PreLoad(TeamSpeakAction action)
        {
            // Locks the view and shows the step's State while the Action runs; on failure StepText
            // keeps that state text and Error holds the message set by ExecuteActionSafe.
            IsEnabled = false;
            StepText = StepAction = action.State;
            var result = ExecuteActionSafe(action.Action);

            if (result)
            {
                StepText = null;
            }

            StepAction = action.Name;

            IsEnabled = true;

            // During the initial run, goes on to the step's validation; BeginExecuteStepAction
            // does not run Action again because IsPreLoad is set.
            if (result && IsInitialRun)
            {
                ExecuteStepAction(null);
            }
        }

        /// <summary>
        /// Executes the current action.
        /// </summary>
        /// <param name="param">The parameter.</param>
        protected void ExecuteStepAction(object param)
        {
            // Returns at once; the step itself runs in a task started with Task.Factory.StartNew.
            Task.Factory.StartNew(BeginExecuteStepAction);
        }

        /// <summary>
        /// Validate runs first and may set Error itself, and a false result stops the step and ends
        /// the initial run. A step with no Action, or a preload step whose Action already ran,
        /// succeeds once validation passes, and NextAction moves on.
        /// </summary>
        private void BeginExecuteStepAction()
        {
            IsEnabled = false;
            Error = null;

            try
            {
                if (CurrentAction.Validate == null || CurrentAction.Validate())
                {
                    // For preload steps the labels stay as PreLoad left them.
                    if (!CurrentAction.IsPreLoad)
                    {
                        StepAction = StepText = CurrentAction.State;
                    }

                    if (CurrentAction.Action == null ||
                        CurrentAction.IsPreLoad ||
                        ExecuteActionSafe(CurrentAction.Action))
                    {
                        CurrentAction.Succeded = true;
                        NextAction();
                    }
                    else
                    {
                        // On failure the step stays current with its name shown again, and
                        // auto-advance stops so the user can retry.
                        StepAction = CurrentAction.Name;
                        IsInitialRun = false;
                        StepText = null;
                    }
                }
                else
                {
                    IsInitialRun = false;
                }
            }
            catch (Exception exception)
            {
                // Catches exceptions from Validate or from NextAction while advancing; exceptions
                // from Action are already handled by ExecuteActionSafe.
                Error = exception.Message;
                StepAction = CurrentAction.Name;
                IsInitialRun = false;
            }

            // Reached on every path, including after an exception, so the view is unlocked again.
            IsEnabled = true;
        }

        protected bool ValidateServerName()
        {
            var local = false;

            if (string.IsNullOrEmpty(Server))
            {
                Error = Resources.TeamspeakErrorEmptyServername;
            }
            else if (
                Server.StartsWith("192.168.") ||
                Server.StartsWith("10.") ||
                Server.Equals("127.0.0.1") ||
                (Server.Equals("localhost") && !local) ||
                Server.StartsWith("http"))
            {
                Error = Resources.TeamspeakErrorInvalidServername;
            }
            else if (Server.Contains(":"))
            {
                Error = Resources.TeamspeakErrorServernamePort;
            }
            else
            {
                return true;
            }
            return false;
        }

        protected bool TestServerName()
        {
            // Hides the expert settings before trying. A connection failure escapes as an
            // exception after Disconnect runs; when this is called through ExecuteActionSafe, a
            // SocketException shows the expert settings again.
            ShowExpertSettings = false;

            try
            {
                Model.Connect();
            }
            finally
            {
                Model.Disconnect();
            }

            return true;
        }

        protected bool ValidateLogin()
        {
            // Checks the user before the password and stops at the first problem; a space anywhere
            // in either value is rejected.
            if (string.IsNullOrEmpty(User))
            {
                Error = Resources.TeamspeakErrorEmptyUser;
            }
            else if (User.Contains(' '))
            {
                Error = Resources.TeamspeakErrorInvalidUsername;
            }
            else if (string.IsNullOrEmpty(Password))
            {
                Error = Resources.TeamspeakErrorEmptyPassword;
            }
            else if (Password.Contains(' '))
            {
                Error = Resources.TeamspeakErrorInvalidPasswodChar;
            }
            else
            {
                return true;
            }
            return false;
        }

        protected bool TestLogin()
        {
            // Makes a full round trip. Any exception escapes after Disconnect in the finally
            // block, so true is returned only when connect, login and logout all return normally.
            try
            {
                Model.Connect();
                Model.Login();
                Model.Logout();
                return true;
            }
            finally
            {
                Model.Disconnect();
            }
        }

        protected bool LoadPorts()
        {
            // A missing permission becomes a manual-port prompt, with both messages joined in
            // Error and IsManualPort set; any other exception propagates to the caller.
            try
            {
                return Model.LoadPorts();
            }
            catch (TeamspeakInsufficientPermissionException)
            {
                Error = Resources.TeamspeakErrorInsufficientPermission + Resources.TeamspeakErrorManualPort;
                IsManualPort = true;
            }

            return false;
        }

        protected bool ValidatePort()
        {
            // Zero, which the constructor uses for a missing stored port, counts as unset, and so
            // does any negative value.
            if (Port <= 0)
            {
                Error = Resources.TeamspeakErrorEmptyPort;
            }
            else
            {
                return true;
            }

            return false;
        }

        protected bool TestMessage()
        {
            // Sends a fixed test text through the model; the result is whatever Send reports.
            return Model.Send(Resources.TeamspeakTestMessage);
        }

        public virtual bool Save()
        {
            // Writes the model back under the same keys the constructor reads. The ports are
            // formatted with invariant culture, and IsActive is stored as "True" or "False".
            // Returns true on every call.
            Service.Set(SavePrefix + "Server", Model.Server);
            Service.Set(SavePrefix + "User", Model.User);
            Service.Set(SavePrefix + "Password", Model.Password);
            Service.Set(SavePrefix + "Port", Model.Port.ToString(CultureInfo.InvariantCulture));
            Service.Set(SavePrefix + "QueryPort", Model.QueryPort.ToString(CultureInfo.InvariantCulture));
            Service.Set(SavePrefix + "IsActive", Model.IsActive.ToString());

            return true;
        }

        private void Reset()
        {
            // Clears every step and leaves auto-advance off, so NextAction shows the first step,
            // which runs only when the user starts it unless it is a preload step.
            IsInitialRun = false;

            foreach (var a in Actions)
            {
                a.Succeded = false;
            }

            NextAction();
        }

        /// <summary>
        /// Turns failures of a step delegate into resource message text in Error and a false
        /// result; the last catch takes every exception the earlier ones do not. A SocketException
        /// also deactivates the server and shows the expert settings. Example: a ban exception with
        /// Seconds = 600 puts 600 into the TeamspeakErrorBanned format.
        /// </summary>
        private bool ExecuteActionSafe(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (TeamspeakBannedException bex)
            {
                Error = string.Format(Resources.TeamspeakErrorBanned, bex.Seconds);
            }
            catch (TeamspeakInvalidUserException)
            {
                Error = Resources.TeamspeakErrorInvalidUser;
            }
            catch (SocketException)
            {
                Error = Resources.TeamspeakErrorServerNotFound;
                ShowExpertSettings = true;
                IsActive = false;
            }
            catch (TeamspeakInsufficientPermissionException)
            {
                Error = Resources.TeamspeakErrorInsufficientPermission;
            }
            catch (TeamspeakInvalidServerException)
            {
                Error = Resources.TeamspeakErrorInvalidServer;
            }
            catch (Exception e)
            {
                Error = e.Message;
            }

            return false;
        }

        /// <summary>
        /// Model_s the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Model_PropertyChanged(sender, e);

            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            // Raises change notifications for view-model properties that depend on model
            // properties: a change to Ports refreshes PortsVisible and StateVisible, and a change
            // to LoginType refreshes IsAccountEnabled, User and Password.
            switch (e.PropertyName)
            {
                case nameof(Model.Ports):
                    OnPropertyChanged("PortsVisible");
                    OnPropertyChanged("StateVisible");
                    break;
                case "LoginType":
                    OnPropertyChanged("IsAccountEnabled");
                    OnPropertyChanged(nameof(User));
                    OnPropertyChanged(nameof(Password));
                    break;
            }
        }
    }
}
