/*
 * Drives the login screen through a sequence of LoginState values. Start runs Activate on a
 * background task, which checks the gateway and then the activation before handing over to an
 * Updater whose events advance State. When the update finishes, the screen stops at OtherServer,
 * logs in automatically, or waits for the user. Adorner text, progress and input availability are
 * computed from State, and every State assignment re-raises them. Login validates the user taken
 * from LoginConfiguration and authenticates it; on success it saves the configuration and ends in
 * LoadingWindow.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Gateway.Service;
using QUAREFEN.Workspace.ViewModel;
using QUAREFEN.UpdateSystem;

namespace QUAREFEN.Funkspiel.ViewModel
{
  internal class LoginViewModel : WorkspaceViewModel
  {
    public const string CONFIGFILE = "login.config";
    private string _Error;
    private string _AdornerText;
    private string _AdornerError;
    /// <summary>
    /// Starts in a state other than DoNothing, so the adorner is visible and input is disabled from
    /// construction until the startup sequence settles.
    /// </summary>
    private LoginState _State = LoginState.CheckForNewVersion;
    private int _ProgressValue;
    private bool _AutoLogin;
    /// <summary>
    /// Set when activation reports OnOtherServer. The update still runs, but on Finished it leads
    /// to the OtherServer state instead of a login.
    /// </summary>
    private bool isOnOtherServer = false;
    private string _Message;
    private string _ShortNews;

    #region Properties

    /// <summary>
    /// Taken from LoginConfiguration. Username, CryptedPassword and Password read and write this
    /// object directly and raise no change notifications.
    /// </summary>
    public User UserToLoggedIn { get; private set; }

    public string Username
    {
      get { return this.UserToLoggedIn.Name; }
      set { this.UserToLoggedIn.Name = value; }
    }

    public string CryptedPassword
    {
      get { return this.UserToLoggedIn.CryptedPassword; }
      set { this.UserToLoggedIn.CryptedPassword = value;  }
    }

    public string Password
    {
      get { return this.UserToLoggedIn.Password; }
      set { this.UserToLoggedIn.Password = value; }
    }

    public string Error 
    { 
      get { return this._Error; } 
      private set
      {
        if (this._Error != value)
        {
          this._Error = value;
          this.OnPropertyChanged("Error");
        }
      } 
    }

    public bool AutoLogin
    {
      get { return this._AutoLogin; }
      set { 
        if (this._AutoLogin != value)
        {
          this._AutoLogin = value;
          this.OnPropertyChanged("AutoLogin");
        }
      }
    }

    public ICommand LoginCommand
    {
      get 
      {
        // A new Command is created on every read of this property.
        return new Command(delegate { Login(); }); 
      }
    }

    /// <summary>
    /// True only in DoNothing, because every other state shows the adorner.
    /// </summary>
    public bool InputEnabled { get { return this.AdornerVisibility == Visibility.Collapsed; } }

    public Visibility AdornerVisibility
    {
      get
      {
        return this.State == LoginState.DoNothing ? Visibility.Collapsed : Visibility.Visible;
      }
    }

    /// <summary>
    /// Update states show the message last stored through the setter, which Updater_StateChanged
    /// fills. Other states use fixed resource strings, and any unlisted state shows an empty
    /// string. The setter only stores the value and notifies.
    /// </summary>
    public string AdornerText
    {
      get
      { 
        switch (this.State)
        {
          case LoginState.ValidateLogin: return Resources.ValidateLogin; 
          case LoginState.Activating: return Resources.Activating;
          case LoginState.ActivationInvalid: return Resources.ActivationInvalid;
          case LoginState.GatewayFailure: return Resources.GatewayFailure;
          case LoginState.OtherServer: return Resources.OtherServer;
          case LoginState.UpdateChecking: 
          case LoginState.UpdateDownloading: 
          case LoginState.UpdateExtract: return this._AdornerText;
          case LoginState.SaveConfiguration: return Resources.SaveConfiguration;
          case LoginState.LoadingWindow: return Resources.LoadingWindow;
          default:
            return string.Empty;
        }
      }
      set
      {
        if (this._AdornerText != value)
        {
          this._AdornerText = value;
          this.OnPropertyChanged("AdornerText");
        }
      }
    }

    public string AdornerError
    {
      get { return this._AdornerError; }
      private set 
        {
        if (this._AdornerError != value)
        {
          this._AdornerError = value;
          this.OnPropertyChanged("AdornerError");
        }
      }
    }

    /// <summary>
    /// There is no equality check, so every assignment raises StateChanged and all derived
    /// notifications, even for the same value. Assignments made inside Activate and the updater
    /// handlers run on whatever thread raises them.
    /// </summary>
    public LoginState State
    {
      get { return this._State; }
      set { 
        this._State = value;
        this.RaiseStateChanged(value);
        this.OnPropertyChanged("AdornerVisibility");
        this.OnPropertyChanged("InputEnabled");
        this.OnPropertyChanged("AdornerText");
        this.OnPropertyChanged("ProgressValue");
        this.OnPropertyChanged("ProgressVisible");
}
    }

    /// <summary>
    /// Maps states to fixed percentages. While downloading, a raw value below 100 is halved and
    /// added to 30: 40 gives 30 + 20 = 50, and 99 gives 30 + 49 = 79 by integer division. A value
    /// of 100 or more gives 80. Unlisted states return 0.
    /// </summary>
    public int ProgressValue
    {
      get
      {
        switch (this.State)
        {
          case LoginState.Activating: return 10;
          case LoginState.UpdateChecking: return 30;
          case LoginState.UpdateDownloading: return this._ProgressValue < 100 ? 30 + this._ProgressValue / 2 : 80;
          case LoginState.UpdateExtract: return 90;
          case LoginState.ValidateLogin: return 50;
          case LoginState.SaveConfiguration: return 70;
          case LoginState.LoadingWindow: return 80;
          case LoginState.ActivationInvalid:
          case LoginState.OtherServer:
          case LoginState.GatewayFailure: return 100;
        }

        return 0;
      }
      // Stores the raw value, which the getter only uses in UpdateDownloading. For other states,
      // notifying ProgressValue reports the fixed mapping instead.
      set
      {
        if (this._ProgressValue != value)
        {
          this._ProgressValue = value;
          this.OnPropertyChanged("ProgressValue");
        }
      }
    }

    /// <summary>
    /// Collapsed whenever the mapped progress is 0, which covers DoNothing and every other state
    /// without an entry in the ProgressValue switch.
    /// </summary>
    public Visibility ProgressVisible { get { return this.ProgressValue > 0 ? Visibility.Visible : Visibility.Collapsed; } }

    public VersionInfo Version { get; private set; }

    public Visibility MessageVisibility { get { return string.IsNullOrEmpty(Message) ? Visibility.Collapsed : Visibility.Visible; } }
    
    public string Message
    {
      get { return _Message; }
      private set
      {
        // The static Equals handles null on either side, so clearing or first setting the message
        // needs no extra checks.
        if (Equals(_Message, value))
          return;
        _Message = value;
        RaisePropertyChanged(() => Message);
        RaisePropertyChanged(() => MessageVisibility);
      }
}

    public string ShortNews
    {
      get { return _ShortNews; }
      private set
      {
        if (Equals(_ShortNews, value))
          return;
        _ShortNews = value;
        RaisePropertyChanged(() => ShortNews);
      }
    }

#endregion

    #region Constructosrs

    public LoginViewModel()
    {
      this.UserToLoggedIn = LoginConfiguration.User;
      this.AutoLogin = LoginConfiguration.AutoLogin;
      this.Version = VersionHelper.GetVersion();

      // News loads asynchronously. The continuations run only when the task completes
      // successfully, so a failed load leaves Message null and MessageVisibility collapsed.
      ServiceFactory.Get<CommonService>().LoadNewsAsync().ContinueWith(t => this.Message = t.Result, TaskContinuationOptions.OnlyOnRanToCompletion);
      ServiceFactory.Get<CommonService>().LoadShortNewsAsync().ContinueWith(t => this.ShortNews = t.Result, TaskContinuationOptions.OnlyOnRanToCompletion);
    }

    #endregion

    #region Methods

    public void Start()
    {
      // Activate runs as a task so the gateway, activation and update calls do not block the
      // caller of Start.
      Task.Factory.StartNew(this.Activate);
    }

    public event EventHandler<QUAREFEN.Core.EventArgs<LoginState>> StateChanged;

    protected void RaiseStateChanged(LoginState state)
    {
      if (this.StateChanged != null)
      {
        this.StateChanged(this, new QUAREFEN.Core.EventArgs<LoginState>(state));
      }
    }

    /// <summary>
    /// The three outcomes are: gateway offline ends in GatewayFailure, activation accepted or on
    /// another server continues to Update, and any other activation error ends in
    /// ActivationInvalid.
    /// </summary>
    private void Activate()
    {
      this.State = LoginState.Activating;
      var currentService = ServiceFactory.Get<CommonService>();
      var gatewayService = ServiceFactory.Get<GatewayService>();
      var gateway = gatewayService.Get(currentService.Id);
      if (gateway.IsOnline == false)
      {
        this.State = LoginState.GatewayFailure;
        this.AdornerError = gateway.Message;
        return;
      }

      var activationService = ServiceFactory.Get<ActivationService>();
      var result = activationService.CheckActivation();
      if (result == ServiceError.None)
      {
        this.Update();
      }
      else if ( result == ServiceError.OnOtherServer)
      {
        this.isOnOtherServer = true;
        this.Update();
      }
      else
      {
        this.State = LoginState.ActivationInvalid;
        // The error text is looked up in the resources by the enum member's name.
        this.AdornerError = Resources.ResourceManager.GetString(result.ToString());
      }
    }

    private void Update()
    {
      var updateService = ServiceFactory.Get<UpdateService>();
      // Download progress reported by the service drives ProgressValue alongside the updater's own
      // state events.
      updateService.DownloadStateChanged += this.Connection_DownloadStateChanged;
      var updater = new Updater(updateService, this.Version);
      updater.StateChanged += this.Updater_StateChanged;
      updater.Shutdown += this.Updater_Shutdown;
      updater.Logger = ServiceFactory.Get<ErrorReportService>();
      updater.StartUpdate();
    }

    private void Connection_DownloadStateChanged(object sender, DownloadStateChangedEventArgs e)
    {
      // ProgressValue is set before State, so the notifications raised by the State setter already
      // report the new download percentage.
      this.ProgressValue = e.State;
      this.State = LoginState.UpdateDownloading;
    }

    private void Updater_Shutdown(object sender, EventArgs e)
    {
      this.State = LoginState.Shutdown;
    }

    private void Updater_StateChanged(object sender, UpdateStateChangedEventArgs e)
    {
      // Text and percent are stored on every event, but they only show through the getters in
      // states that use them.
      this.AdornerText = e.Message;
      this.ProgressValue = e.Percent;

      switch (e.State)
      {
        case Updater.State.Searching: this.State = LoginState.UpdateChecking; break;
        case Updater.State.Downloading: this.State = LoginState.UpdateDownloading; break;
        case Updater.State.Update: this.State = LoginState.UpdateExtract; break;
        // Once the update has finished, the order of checks decides the outcome: the other-server
        // flag takes precedence over AutoLogin.
        case Updater.State.Finished:
          if (this.isOnOtherServer)
          {
            this.State = LoginState.OtherServer;
          }
          else if (this.AutoLogin)
          {
            this.Login();
          }
          else
          {
            this.State = LoginState.DoNothing;
          }
          break;
        // Update failures put the updater's message into Error and return to DoNothing, which
        // re-enables input.
        case Updater.State.ConfigInvalid:
        case Updater.State.ConnectionFailed:
        case Updater.State.NoFileToUpload:
        case Updater.State.ServerUnavailable:
          this.Error = e.Message;
          this.State = LoginState.DoNothing;
          break;
      }
    }

    public void Login()
    {
      // ValidateLogin shows the adorner during the check, and Error is cleared so that a message
      // from an earlier attempt does not linger.
      this.State = LoginState.ValidateLogin;
      this.Error = string.Empty;
      // The name and the crypted password are checked in that order; the plain Password is not
      // checked.
      if (string.IsNullOrEmpty(this.UserToLoggedIn.Name))
      {
        this.Error = Resources.EmptyUsername;
      }
      else if (string.IsNullOrEmpty(this.UserToLoggedIn.CryptedPassword))
      {
        this.Error = Resources.EmptyPassword;
      }
      else
      {
        var authentication = ServiceFactory.Get<AuthenticationService>();
        var result = authentication.Login(this.UserToLoggedIn);

        if (result != ServiceError.None)
        {
          this.Error = Resources.ResourceManager.GetString(result.ToString());
        }
        else
        {
          switch (authentication.Authentication.Type)
          {
            case AuthenticationResultType.WrongLogin:
              this.Error = Resources.WrongLogin;
              break;
            case AuthenticationResultType.Banned:
              this.Error = string.Format(Resources.UserBanned, authentication.Authentication.BannedTime);
              break;
            case AuthenticationResultType.OldVersion:
              this.Error = Resources.OldVersion;
              break;
            case AuthenticationResultType.LoggedIn:
              // A null or empty rights collection counts as a failed login with the NoWindow
              // message.
              if (authentication.Authentication.User.Rights == null || authentication.Authentication.User.Rights.Count == 0)
              {
                this.Error = Resources.NoWindow;
              }
              else
              {
                this.State = LoginState.SaveConfiguration;
                // The user from the returned credentials is preferred, and the locally entered
                // user is used only when that is null.
                LoginConfiguration.User = authentication.Credentials.User ?? this.UserToLoggedIn;
                LoginConfiguration.AutoLogin = this.AutoLogin;
                this.State = LoginState.LoadingWindow;
                // Returning here skips the final reset, so the state stays at LoadingWindow and
                // the adorner stays up.
                return;
              }
              break;
          }
        }
      }

      // Every validation failure, service error or rejected authentication ends here, which hides
      // the adorner so the user can retry.
      this.State = LoginState.DoNothing;
    }

    #endregion
}
}
