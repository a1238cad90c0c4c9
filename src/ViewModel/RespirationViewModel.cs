/*
 * Simulates a breathing-air bottle for the respiration workspace and provides the matching
 * settings page. RespirationBaseViewModel lazily reads bottle size, maximum filling, the
 * consumption range and a safety value from the configuration service. RespirationSetupViewModel
 * derives the air volume and the shortest and longest durations from these values and writes them
 * back on Save. RespirationViewModel runs a one-second timer that lowers Filling by a random
 * consumption between the configured minimum and maximum, and it plays an alarm sound once Filling
 * reaches 50 or below. Both subclasses put ribbon buttons for their commands on the tab.
 */
using System;
using System.Timers;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
	#region internal class BottleViewModel
	internal class BottleViewModel
	{
		public BottleViewModel()
		{

		}
	}
	#endregion

	#region internal class RespirationBaseViewModel : LstWindowWorkspaceViewModel
	internal class RespirationBaseViewModel : LstWindowWorkspaceViewModel
	{
		#region protected ConfigurationService Service
		/// <summary>
		/// Looked up from the factory on every access rather than kept in a field.
		/// </summary>
		protected ConfigurationService Service
		{
			get
			{
				return ServiceFactory.Get<ConfigurationService>();
			}
		}
		#endregion

		#region public double MaxFilling
		double _NOTUSE_MaxFilling = 0d;
		public double MaxFilling
		{
			get
			{
				// A cached value of zero or below counts as not loaded, so the configuration text
				// is read and parsed with the current culture. A stored value of 0 or less is read
				// again on every access, and assigning 0 through the setter also falls back to the
				// configured value on the next read.
				if (_NOTUSE_MaxFilling <= 0d)
				{
					var s = Service.Get(ConfigurationKey.RespirationMaxFilling);
					_NOTUSE_MaxFilling = double.Parse(s);
				}
				return _NOTUSE_MaxFilling;
			}
			set
			{
				if (_NOTUSE_MaxFilling == value) return;
				_NOTUSE_MaxFilling = value;
				OnPropertyChanged("MaxFilling");
			}
		}
		#endregion

		#region public double BottleSize
		double _NOTUSE_BottleSize = 0d;
		public double BottleSize
		{
			get
			{
				if (_NOTUSE_BottleSize <= 0d)
				{
					var s = Service.Get(ConfigurationKey.RespirationBottleSize);
					_NOTUSE_BottleSize = double.Parse(s);
				}
				return _NOTUSE_BottleSize;
			}
			set
			{
				if (_NOTUSE_BottleSize == value) return;
				_NOTUSE_BottleSize = value;
				OnPropertyChanged("BottleSize");
			}
		}
		#endregion

		#region public int MinConsumptionPerMinute
		int _NOTUSE_MinConsumptionPerMinute = 0;
		public int MinConsumptionPerMinute
		{
			get
			{
				// Same lazy pattern as the double settings, but parsed with int.Parse, so a stored
				// fractional value makes the parse throw.
				if (_NOTUSE_MinConsumptionPerMinute <= 0)
				{
					var s = Service.Get(ConfigurationKey.RespirationMinConsumptionPerMinute);
					_NOTUSE_MinConsumptionPerMinute = int.Parse(s);
				}
				return _NOTUSE_MinConsumptionPerMinute;
			}
			set
			{
				if (_NOTUSE_MinConsumptionPerMinute == value) return;
				_NOTUSE_MinConsumptionPerMinute = value;
				OnPropertyChanged("MinConsumptionPerMinute");
			}
		}
		#endregion

		#region public int MaxConsumptionPerMinute
		int _NOTUSE_MaxConsumptionPerMinute = 0;
		public int MaxConsumptionPerMinute
		{
			get
			{
				if (_NOTUSE_MaxConsumptionPerMinute <= 0)
				{
					var s = Service.Get(ConfigurationKey.RespirationMaxConsumptionPerMinute);
					_NOTUSE_MaxConsumptionPerMinute = int.Parse(s);
				}
				return _NOTUSE_MaxConsumptionPerMinute;
			}
			set
			{
				if (_NOTUSE_MaxConsumptionPerMinute == value) return;
				_NOTUSE_MaxConsumptionPerMinute = value;
				OnPropertyChanged("MaxConsumptionPerMinute");
			}
		}
		#endregion

		#region public double SaftyValue
		double _NOTUSE_SaftyValue = 0d;
		public double SaftyValue
		{
			get
			{
				if (_NOTUSE_SaftyValue <= 0d)
				{
					var s = Service.Get(ConfigurationKey.RespirationSaftyValue);
					_NOTUSE_SaftyValue = double.Parse(s);
				}
				return _NOTUSE_SaftyValue;
			}
			set
			{
				if (_NOTUSE_SaftyValue == value) return;
				_NOTUSE_SaftyValue = value;
				OnPropertyChanged("SaftyValue");
			}
		}
		#endregion

		public RespirationBaseViewModel()
		{

		}
	}
	#endregion

	#region internal class RespirationSetupViewModel : RespirationBaseViewModel, IRibbonTabSubViewModel
	internal class RespirationSetupViewModel : RespirationBaseViewModel, IRibbonTabSubViewModel
	{
		#region public Command SaveCommand { get; private set; }
		public Command SaveCommand
		{
			get;
			private set;
		}
		#endregion

		#region public double Air { get; }
		public double Air
		{
			get
			{
				// Example: BottleSize 6 and MaxFilling 300 give an Air of 1800.
				return BottleSize * MaxFilling;
			}
		}
		#endregion

		#region public TimeSpan DurationMin { get; }
		public TimeSpan DurationMin
		{
			get
			{
				// Air is cast to int and divided as integers, so the result is whole minutes: 1800
				// with MaxConsumptionPerMinute 70 gives 25, because 25.7 is truncated. The
				// shortest duration uses the highest consumption.
				return new TimeSpan(0, (int)Air / MaxConsumptionPerMinute, 0);
			}
		}
		#endregion

		#region public TimeSpan DurationMax { get; }
		public TimeSpan DurationMax
		{
			get
			{
				// The longest duration uses the lowest consumption: 1800 divided by 40 gives 45
				// minutes.
				return new TimeSpan(0, (int)Air / MinConsumptionPerMinute, 0);
			}
		}
		#endregion

		#region public RespirationSetupViewModel()
		public RespirationSetupViewModel()
		{
			SaveCommand = new Command(p => Save());
		}
		#endregion

		RibbonGroup actionGroup;
		/// <summary>
		/// Builds the action group with a Save button bound to SaveCommand and keeps it in a field.
		/// Activate adds this group to the tab and Deactivate removes it, so this method must run
		/// before Activate.
		/// </summary>
		protected override void InitializeTab()
		{
			base.InitializeTab();
			actionGroup = new RibbonGroup();
			actionGroup.Header = "Aktionen";

			var save = new RibbonButton();
			save.Label = "Speichern";
			save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format(@"pack://application:,,,/brariZo;component/Resources/Images/save_big.png")));
			save.Command = SaveCommand;
			actionGroup.Items.Add(save);
		}

		#region protected override void OnPropertyChanged(string propertyName)
		/// <summary>
		/// Chains notifications for derived values. BottleSize or MaxFilling raise Air, and Air
		/// then raises both durations through recursion. Each consumption limit raises only the
		/// duration it divides. The recursion ends because the derived names match no branch.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == "BottleSize" || propertyName == "MaxFilling")
			{
				OnPropertyChanged("Air");
				return;
			}

			if (propertyName == "Air")
			{
				OnPropertyChanged("DurationMin");
				OnPropertyChanged("DurationMax");
				return;
			}
			if (propertyName == "MinConsumptionPerMinute")
			{
				OnPropertyChanged("DurationMax");
				return;
			}
			if (propertyName == "MaxConsumptionPerMinute")
			{
				OnPropertyChanged("DurationMin");
				return;
			}
		}
		#endregion

		public override void Activate()
		{
			base.Activate();
			// Adds the group built in InitializeTab, so it is on the tab only while this page is
			// active.
			Tab.Items.Add(actionGroup);
		}

		public override void Deactivate()
		{
			base.Deactivate();
			Tab.Items.Remove(actionGroup);
		}

		public RibbonView RibbonView
		{
			get;
			set;
		}

		private void Save()
		{
			// Values are written with ToString in the current culture, which matches the
			// culture-dependent Parse in the base getters.
			Service.Set(ConfigurationKey.RespirationBottleSize, BottleSize.ToString());
			Service.Set(ConfigurationKey.RespirationMaxConsumptionPerMinute, MaxConsumptionPerMinute.ToString());
			Service.Set(ConfigurationKey.RespirationMaxFilling, MaxFilling.ToString());
			Service.Set(ConfigurationKey.RespirationMinConsumptionPerMinute, MinConsumptionPerMinute.ToString());
			Service.Set(ConfigurationKey.RespirationSaftyValue, SaftyValue.ToString());
		}
	}
	#endregion

	#region internal class RespirationViewModel : RespirationBaseViewModel
	internal class RespirationViewModel : RespirationBaseViewModel
	{
		#region public DateTime StartTime
		DateTime _NOTUSE_StartTime;
		public DateTime StartTime
		{
			get
			{
				return _NOTUSE_StartTime;
			}
			set
			{
				if (_NOTUSE_StartTime == value) return;
				_NOTUSE_StartTime = value;
				OnPropertyChanged("StartTime");
			}
		}
		#endregion

		#region public double Filling
		double _NOTUSE_Filling = 0d;
		public double Filling
		{
			get
			{
				return _NOTUSE_Filling;
			}
			set
			{
				if (_NOTUSE_Filling == value) return;
				_NOTUSE_Filling = value;
				OnPropertyChanged("Filling");
				// Filling drives every displayed figure, so its setter also announces the derived
				// values. Time is computed from the clock, but among these properties it is
				// refreshed only through this setter.
				OnPropertyChanged("FillingHeight");
				OnPropertyChanged("Used");
				OnPropertyChanged("Time");
				OnPropertyChanged("Consumption");
			}
		}
		#endregion

		#region public double Consumption
		/// <summary>
		/// Holds the last per-minute consumption drawn by the timer, before the per-tick
		/// conversion; it raises no change event of its own, and the Filling setter announces it.
		/// </summary>
		public double Consumption
		{
			get;
			set;
		}
		#endregion

		#region public double Used { get; }
		public double Used
		{
			get
			{
				// Example: MaxFilling 300 and Filling 240 give Used 60.
				return MaxFilling - Filling;
			}
		}
		#endregion

		#region public TimeSpan Time { get; }
		public TimeSpan Time
		{
			get
			{
				// A StartTime of zero ticks means Start has not run yet, so the elapsed time is
				// zero. Stop does not clear StartTime, so the value keeps counting from the last
				// Start.
				if (StartTime.Ticks == 0)
					return new TimeSpan();
				return DateTime.Now - StartTime;
			}
		}
		#endregion

		#region public Command StartCommand { get; private set; }
		public Command StartCommand
		{
			get;
			private set;
		}
		#endregion

		#region public Command StopCommand { get; private set; }
		public Command StopCommand
		{
			get;
			private set;
		}
		#endregion

		#region public Command ResetCommand { get; private set; }
		public Command ResetCommand
		{
			get;
			private set;
		}
		#endregion

		#region public Command SnoozeCommand { get; private set; }
		public Command SnoozeCommand
		{
			get;
			private set;
		}
		#endregion

		#region public bool ShowMessage { get; set; }
		public bool ShowMessage
		{
			get;
			set;
		}
		#endregion

		#region public AudioFileRepositoryViewModel AllSounds
		public AudioFileRepositoryViewModel AllSounds
		{
			get
			{
				return GlobalRepositoryCache.AudioFilesViewModel;
			}
		}
		#endregion

		#region public AudioFileViewModel RespirationSound
		AudioFileViewModel _NOTUSE_RespirationSound;
		public AudioFileViewModel RespirationSound
		{
			get
			{
				if (_NOTUSE_RespirationSound == null)
				{
					var s = Service.Get(ConfigurationKey.RespirationSound);
					// Looked up by the configured key on the first read and then cached; if the
					// lookup yields null, the next read tries again.
					_NOTUSE_RespirationSound = AllSounds[s];
				}
				return _NOTUSE_RespirationSound;
			}
		}
		#endregion

		Timer timer;
		public RespirationViewModel()
		{
			DisplayName = "Atemschutz";
			StartCommand = new Command(p => Start());
			StopCommand = new Command(p => Stop());
			ResetCommand = new Command(p => Reset());
			SnoozeCommand = new Command(p =>
			{
				ShowMessage = false;
			});
			// Ticks every 1000 ms. Elapsed on System.Timers.Timer is raised on a thread-pool
			// thread, not the UI thread.
			timer = new Timer(1000);
			timer.Elapsed += Timer_Elapsed;
		}

		#region protected override void InitializeTab()
		protected override void InitializeTab()
		{
			base.InitializeTab();
			var actionGroup = new RibbonGroup();
			actionGroup.Header = DisplayName;

			var start = new RibbonButton();
			start.Label = "Flasche anlegen";
			start.Command = StartCommand;
			actionGroup.Items.Add(start);

			var stop = new RibbonButton();
			stop.Label = "Flasche ablegen";
			stop.Command = StopCommand;
			actionGroup.Items.Add(stop);

			var reset = new RibbonButton();
			reset.Label = "Neue Flasche";
			reset.Command = ResetCommand;
			actionGroup.Items.Add(reset);

			var snooze = new RibbonButton();
			snooze.Label = "Alarm aus";
			snooze.Command = SnoozeCommand;
			actionGroup.Items.Add(snooze);

			Tab.Items.Add(actionGroup);
			// Runs once the tab is built, so the bottle starts full at MaxFilling with the alarm
			// enabled.
			Reset();
		}
		#endregion

		#region private void Start()
		private void Start()
		{
			timer.Start();
			// StartTime is reset on every Start, so Time counts from the latest start.
			StartTime = DateTime.Now;
		}
		#endregion

		#region private void Stop()
		private void Stop()
		{
			timer.Stop();
		}
		#endregion

		#region private void Reset()
		private void Reset()
		{
			// Reading MaxFilling here may load it from configuration first; ShowMessage is turned
			// back on after a snooze.
			Filling = MaxFilling;
			ShowMessage = true;
		}
		#endregion

		#region private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The sound plays on every tick while Filling is 50 or below and ShowMessage is true;
			// SnoozeCommand clears ShowMessage and Reset sets it again.
			if (Filling <= 50 && ShowMessage)
				RespirationSound.Play();
			// At 1 or below the bottle counts as empty: Filling is set to 0 and the timer stops
			// before anything more is subtracted.
			if (Filling <= 1)
			{
				Filling = 0;
				Stop();
				return;
			}
			var rand = new Random();
			// dev lies between 0 and Max minus Min, so consPM falls in the configured range. For
			// example, limits of 40 and 70 with NextDouble 0.5 give 55.
			var dev = rand.NextDouble() * (MaxConsumptionPerMinute - MinConsumptionPerMinute);
			var consPM = (double)MinConsumptionPerMinute + dev;
			// Converts the per-minute rate into this tick's drop in Filling: divide by 60 for
			// seconds, divide by 1000 because Interval is in milliseconds, multiply by the
			// interval and divide by BottleSize. For example, 50 with Interval 1000 and BottleSize
			// 6 gives about 0.139 per tick.
			var cons = ((consPM / 60d) / 1000d) * timer.Interval / BottleSize;
			// Consumption is set first, because the Filling setter announces it.
			Consumption = consPM;
			Filling = Filling - cons;
		}
		#endregion
	}
	#endregion
}
