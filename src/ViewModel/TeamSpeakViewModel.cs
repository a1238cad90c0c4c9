/*
 * Sets up TeamSpeak 2 and TeamSpeak 3 server connections as step-by-step wizards built on the
 * shared TeamSpeakServerViewModel base. Each constructor first loads a version-specific setting
 * under a configuration key prefixed with "TS2" or "TS3". It then registers an ordered list of
 * TeamSpeakAction steps and calls NextAction. Both lists have the same six steps, except that the
 * port step comes before the user step for TS2 and after it for TS3. The Save overrides call the
 * base Save, store their extra field, and return the base result. TeamSpeakAction holds one step's
 * texts, its optional validation, its action delegate and its flags.
 */
using System;
using System.Collections.Generic;
using QUAREFEN.Funkspiel.ViewModel;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Properties;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class TeamSpeak2ServerViewModel : TeamSpeakServerViewModel<TeamSpeak2Server>
    {
        /// <summary>
        /// Prepended to configuration keys, giving for example "TS2LoginType".
        /// </summary>
        protected override string SavePrefix
        {
            get { return "TS2"; }
        }

        public string LoginType
        {
            get { return Model.LoginType; }
            set { Model.LoginType = value; }
        }

        public List<string> LoginTypes
        {
            // Builds a new two-item list on each read.
            get { return new List<string>() { "SuperAdmin", "Account" }; }
        }

        public TeamSpeak2ServerViewModel()
            : base()
        {
            // Loaded before any step is registered, from the key "TS2LoginType".
            LoginType = Service.Get(SavePrefix + "LoginType");

            // The order of these Add calls is the step order; for TS2 the port step is second. The
            // last three steps pass no validation delegate.
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepServernameAction, Resources.TeamspeakStepServernameTitle, Resources.TeamspeakStepServername, ValidateServerName, Resources.TeamspeakStateConnect, TestServerName, isInitialNeeded: true));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepPortAction, Resources.TeamspeakStepPortTitle, Resources.TeamspeakStepPort, ValidatePort, Resources.TeamspeakStateLoadPort, LoadPorts, isPreLoad: true, isInitialNeeded: true));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepUserAction, Resources.TeamspeakStepUserTitle, Resources.TeamspeakStepUser, ValidateLogin, Resources.TeamspeakStateCheckUser, TestLogin, isInitialNeeded: true));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepSendAction, Resources.TeamspeakStepSendTitle, Resources.TeamspeakStepSend, validate: null, action: TestMessage, state: Resources.TeamspeakStateSendMessage, isPreLoad: true, isInitialNeeded: false));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepSaveAction, Resources.TeamspeakStepSaveTitle, Resources.TeamspeakStepSave, validate: null, action: Save, state: Resources.TeamspeakStateSave, isInitialNeeded: false));
            // The final step reuses TestMessage, the same action as the send step.
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepDoneAction, Resources.TeamspeakStepDoneTitle, Resources.TeamspeakStepDone, validate: null, action: TestMessage, state: Resources.TeamspeakStateSendMessage, isInitialNeeded: true));

            // Starts the wizard; all steps have to be registered before this call.
            NextAction();
        }

        public override bool Save()
        {
            // The base result is returned, but LoginType is written either way.
            var saved = base.Save();
            Service.Set(SavePrefix + "LoginType", Model.LoginType);
            return saved;
        }
    }

    class TeamSpeak3ServerViewModel : TeamSpeakServerViewModel<TeamSpeak3Server>
    {
        protected override string SavePrefix
        {
            get { return "TS3"; }
        }

        public virtual string ServerAlias
        {
            get { return Model.ServerAlias; }
            set { Model.ServerAlias = value; }
        }

        public TeamSpeak3ServerViewModel()
            : base()
        {
            // Loaded from the key "TS3ServerAlias" before the steps are registered.
            ServerAlias = Service.Get(SavePrefix + "ServerAlias");

            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepServernameAction, Resources.TeamspeakStepServernameTitle, Resources.TeamspeakStepServername, ValidateServerName, Resources.TeamspeakStateConnect, TestServerName, isInitialNeeded: true));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepUserAction, Resources.TeamspeakStepUserTitle, Resources.TeamspeakStepUser, ValidateLogin, Resources.TeamspeakStateCheckUser, TestLogin, isInitialNeeded: true));
            // For TS3 the port step follows the user step, unlike TS2.
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepPortAction, Resources.TeamspeakStepPortTitle, Resources.TeamspeakStepPort, ValidatePort, Resources.TeamspeakStateLoadPort, LoadPorts, isPreLoad: true, isInitialNeeded: true));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepSendAction, Resources.TeamspeakStepSendTitle, Resources.TeamspeakStepSend, validate: null, action: TestMessage, state: Resources.TeamspeakStateSendMessage, isPreLoad: true, isInitialNeeded: false));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepSaveAction, Resources.TeamspeakStepSaveTitle, Resources.TeamspeakStepSave, validate: null, action: Save, state: Resources.TeamspeakStateSave, isInitialNeeded: false));
            Actions.Add(new TeamSpeakAction(Resources.TeamspeakStepDoneAction, Resources.TeamspeakStepDoneTitle, Resources.TeamspeakStepDone, validate: null, action: TestMessage, state: Resources.TeamspeakStateSendMessage, isInitialNeeded: true));

            NextAction();
        }

        public override bool Save()
        {
            var saved = base.Save();
            // ServerAlias is stored whether or not the base Save succeeded.
            Service.Set(SavePrefix + "ServerAlias", Model.ServerAlias);
            return saved;
        }
    }

    /// <summary>
    /// Describes one wizard step: Name, Title and Text for display, an optional Validate check, the
    /// State text shown while Action runs, and the step's flags.
    /// </summary>
    class TeamSpeakAction
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public Func<bool> Validate { get; set; }

        public string State { get; set; }

        public Func<bool> Action { get; set; }

        /// <summary>
        /// The constructor leaves this false; it is assigned only from outside.
        /// </summary>
        public bool Succeded { get; set; }

        public bool IsPreLoad { get; set; }

        public bool IsInitialNeeded { get; set; }

        /// <summary>
        /// The description parameter is stored as Text; isPreLoad defaults to false and
        /// isInitialNeeded to true.
        /// </summary>
        public TeamSpeakAction(string name, string title, string description, Func<bool> validate, string state, Func<bool> action, bool isPreLoad = false, bool isInitialNeeded = true)
        {
            Name = name;
            Title = title;
            Text = description;
            Validate = validate;
            State = state;
            Action = action;
            IsPreLoad = isPreLoad;
            IsInitialNeeded = isInitialNeeded;
        }
    }
}
