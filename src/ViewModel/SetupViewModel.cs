/*
 * Builds the Einstellungen ribbon tab from setup pages chosen by the signed-in user's rights and
 * by which packages are enabled. SetupViewModel reads the current user from the authentication
 * service once, in its constructor, and calls AddView for each page that user may see; the general
 * page is always added. CommonSetupViewModel passes the static auto-login flag straight through
 * and hosts a password-change view for the same user. Its action group is built on the first
 * Activate and is then added to or removed from the tab on each Activate and Deactivate.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace QUAREFEN.Funkspiel.ViewModel
{
	#region internal class CommonSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
	internal class CommonSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
	{
		#region public bool AutoLogin { get; set; }
		public bool AutoLogin
		{
			get
			{
				// Reads and writes the static setting directly, so every instance of this page
				// shows and changes the same value; no change event is raised here.
				return QUAREFEN.Funkspiel.Model.LoginConfiguration.AutoLogin;
			}
			set
			{
				QUAREFEN.Funkspiel.Model.LoginConfiguration.AutoLogin = value;
			}
		}
		#endregion

		#region public WorkspaceViewModel ChangePasswordContent { get; private set; }
		public WorkspaceViewModel ChangePasswordContent
		{
			get;
			private set;
		}
		#endregion

		public CommonSetupViewModel()
		{
			var auth = ServiceFactory.Get<AuthenticationService>();
			// Dereferences the authenticated user, so a user must be signed in when this page is
			// constructed; the password page works on a new view model wrapping that user.
			var user = new UserViewModel(auth.Authentication.User);
			ChangePasswordContent = new ChangePasswordViewModel(user);
		}

		#region private void InitializeTab()
		RibbonGroup actionGroup;
		private void InitializeTab()
		{
			actionGroup = new RibbonGroup();
			actionGroup.Header = "Aktionen";

			var save = new RibbonButton();
			save.Label = "Speichern";
			save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(string.Format(@"pack://application:,,,/brariZo;component/Resources/Images/save_big.png")));
			actionGroup.Items.Add(save);
		}
		#endregion

		#region public void Activate()
		public void Activate()
		{
			// The group is created on the first Activate and reused afterwards. Tab must be set
			// before this call.
			if (actionGroup == null)
				InitializeTab();
			Tab.Items.Add(actionGroup);
		}
		#endregion

		#region public void Deactivate()
		public void Deactivate()
		{
			Tab.Items.Remove(actionGroup);
		}
		#endregion

		#region public RibbonTab Tab
		public RibbonTab Tab { get; set; }
		#endregion

		#region public LstWindowViewModel LstViewModel
		public LstWindowViewModel LstViewModel
		{
			get;
			set;
		}
		#endregion

		#region public RibbonView RibbonView { get; set; }
		public RibbonView RibbonView { get; set; }
		#endregion
	}
	#endregion

	#region internal class SetupViewModel : RibbonTabViewModel
	internal class SetupViewModel : RibbonTabViewModel
	{
		#region public SetupViewModel()
		public SetupViewModel()
		{
			DisplayName = "Einstellungen";
			var auth = ServiceFactory.Get<AuthenticationService>();
			var user = auth.Authentication.User;

			// Added for every user, without any rights check.
			AddView(Resources.CaptionCommon, @"pack://application:,,,/brariZo;component/Resources/Images/configuration.png", new CommonSetupViewModel());
			// Each optional page needs its own right; the weather and respiration pages also need
			// their package to be enabled.
			if (user.Rights.Contains(Right.SetupTeamspeakSettings))
				AddView(Resources.CaptionTeamspeak, @"pack://application:,,,/brariZo;component/Resources/Images/ts.png", new TeamspeakSetupViewModel());
			if (user.Rights.Contains(Right.SetupStates))
				AddView(Resources.CaptionCommunication, @"pack://application:,,,/brariZo;component/Resources/Images/communication.png", new StateSetupViewModel());
			if (user.Rights.Contains(Right.SetupMissions))
				AddView(Resources.CaptionMissions, @"pack://application:,,,/brariZo;component/Resources/Images/alert.png", new MissionSetupViewModel());
			if (user.Rights.Contains(Right.SetupAudioFiles))
				AddView(Resources.CaptionSounds, @"pack://application:,,,/brariZo;component/Resources/Images/sounds.png", new SoundsSetupViewModel());
			if (user.Rights.Contains(Right.SetupFilemanager))
				AddView(Resources.CaptionFilemanager, @"pack://application:,,,/brariZo;component/Resources/Images/filemanager.png", new FilemanagerViewModel());
			if (user.Rights.Contains(Right.SetupHome))
				AddView(Resources.CaptionHome, @"pack://application:,,,/brariZo;component/Resources/Images/32x32.png", new HomeSetupViewModel());
			if (PackageHelper.IsWeatherEnabled && user.Rights.Contains(Right.Weather))
				AddView(Resources.CaptionWeather, @"pack://application:,,,/brariZo;component/Resources/Images/weather.png", new WeatherSetupViewModel());
			// ShowLogFile controls both the package page and, when backup is enabled, the backup
			// page; without that right neither page appears.
			if (user.Rights.Contains(Right.ShowLogFile))
			{
				AddView(Resources.CaptionPackage, @"pack://application:,,,/brariZo;component/Resources/Images/package.png", new PackageViewModel());
				if (PackageHelper.IsBackUpEnabled)
					AddView(Resources.CaptionBackup, @"pack://application:,,,/brariZo;component/Resources/Images/backup.png", new BackupViewModel());
			}
			if (PackageHelper.IsRespirationEnabled && user.Rights.Contains(Right.SetupRespiration))
				AddView(Resources.RespirationCaption, @"pack://application:,,,/brariZo;component/Resources/Images/respiration.png", new RespirationSetupViewModel());
		}
		#endregion
	}
	#endregion
}
