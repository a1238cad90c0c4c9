using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;
using System.Text;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Das ViewModel des Wetter-Widget
    /// </summary>
    class WeatherControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Ein Internern Wert für <see cref="Code"/>
        /// </summary>
        private string _NOTUSE_Code;

        /// <summary>
        /// Ein Internern Wert für <see cref="Day"/>
        /// </summary>
        private int _NOTUSE_Day;

        /// <summary>
        /// Das <see cref="Repository"/> für alle Infomation über das Wetter
        /// </summary>
        WeatherInfoRepository weather;

        /// <summary>
        /// Ein Internern Wert für <see cref="DayName"/>
        /// </summary>
        private string _NOTUSE_DayName;

        /// <summary>
        /// Ein Internern Wert für <see cref="Min"/>
        /// </summary>
        private string _NOTUSE_Min;

        /// <summary>
        /// Ein Internern Wert für <see cref="Max"/>
        /// </summary>
        private string _NOTUSE_Max;

        /// <summary>
        /// Ein Internern Wert für <see cref="Current"/>
        /// </summary>
        private string _NOTUSE_Current;

        /// <summary>
        /// Ein Internern Wert für <see cref="Condition"/>
        /// </summary>
        private string _NOTUSE_Condition;

        /// <summary>
        /// Ein Internern Wert für <see cref="Humidity"/>
        /// </summary>
        private string _NOTUSE_Humidity;

        /// <summary>
        /// Ein Internern Wert für <see cref="Wind"/>
        /// </summary>
        private string _NOTUSE_Wind;

        /// <summary>
        /// Ein internerer Wert für <see cref="DetailVisibile"/>
        /// </summary>
        private Visibility _NOTUSE_DetailVisibile;

        /// <summary>
        /// Die Anzahl und Art der einzelnen Icons die dargestellt werden sollen
        /// </summary>
        public ObservableCollection<BitmapImage> Levels { get; private set; }

        /// <summary>
        /// Die Anzahl und Art der einzelnen Icons die dargestellt werden sollen
        /// </summary>
        public ObservableCollection<string> LevelType { get; private set; }

        /// <summary>
        /// Der Code der anzugeben ist für welche Icons angezeigt werden müssen
        /// </summary>
        public string Code
        {
            get
            {
                return _NOTUSE_Code;
            }
            set
            {
                if (_NOTUSE_Code == value)
                {
                    return;
                }

                _NOTUSE_Code = value;

                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Die Minimum Temperatur eines Tages
        /// </summary>
        public string Min
        {
            get
            {
                return _NOTUSE_Min;
            }
            set
            {
                if (_NOTUSE_Min == value)
                {
                    return;
                }

                _NOTUSE_Min = value;

                OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// Die Maximum Temperatur eines Tages
        /// </summary>
        public string Max
        {
            get
            {
                return _NOTUSE_Max;
            }
            set
            {
                if (_NOTUSE_Max == value)
                {
                    return;
                }

                _NOTUSE_Max = value;

                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Die Temperatur im moment
        /// </summary>
        public string Current
        {
            get
            {
                return _NOTUSE_Current;
            }
            set
            {
                if (_NOTUSE_Current == value)
                {
                    return;
                }

                _NOTUSE_Current = value;

                OnPropertyChanged("Current");
            }
        }

        /// <summary>
        /// Der Name des Wetters
        /// </summary>
        public string Condition
        {
            get
            {
                return _NOTUSE_Condition;
            }
            set
            {
                if (_NOTUSE_Condition == value)
                {
                    return;
                }

                _NOTUSE_Condition = value;

                OnPropertyChanged("Condition");
            }
        }

        /// <summary>
        /// Die Luftfeuchtigkeit
        /// </summary>
        public string Humidity
        {
            get
            {
                return _NOTUSE_Humidity;
            }
            set
            {
                if (_NOTUSE_Humidity == value)
                {
                    return;
                }

                _NOTUSE_Humidity = value;

                OnPropertyChanged("Humidity");
            }
        }

        /// <summary>
        /// Der Wind
        /// </summary>
        public string Wind
        {
            get
            {
                return _NOTUSE_Wind;
            }
            set
            {
                if (_NOTUSE_Wind == value)
                {
                    return;
                }

                _NOTUSE_Wind = value;

                OnPropertyChanged("Wind");
            }
        }

        /// <summary>
        /// Der Name des Tages
        /// </summary>
        public string DayName
        {
            get
            {
                return _NOTUSE_DayName;
            }
            set
            {
                if (_NOTUSE_DayName == value)
                {
                    return;
                }

                _NOTUSE_DayName = value;

                OnPropertyChanged("DayName");
            }
        }

        /// <summary>
        /// Der Tag der dargestellt werden soll
        /// </summary>
        public int Day
        {
            get
            {
                return _NOTUSE_Day;
            }
            set
            {
                if (_NOTUSE_Day == value)
                {
                    return;
                }

                _NOTUSE_Day = value;

                OnPropertyChanged("Day");

                // Redraws the panel for the new day from the repository. The handler ignores its
                // sender and event arguments, so passing null is allowed.
                Weather_CollectionChanged(null, null);
            }
        }

        /// <summary>
        /// Gibt an ob die Details von dieses Tag angezeigt werden sollen.
        /// </summary>
        public Visibility DetailVisibile
        {
            get
            {
                return _NOTUSE_DetailVisibile;
            }
            set
            {
                if (_NOTUSE_DetailVisibile == value)
                {
                    return;
                }

                _NOTUSE_DetailVisibile = value;

                OnPropertyChanged("DetailVisibile");
            }
        }

        /// <summary>
        /// Gibt an ob neue Anzeigedaten vorhanden sind
        /// </summary>
        public bool IsDataAvailable
        {
            get
            {
                // Reads the repository assigned in the constructor. This is true once the
                // repository holds at least one day.
                return this.weather.Count > 0;
            }
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="WeatherControlViewModel"/>-Klasse
        /// </summary>
        public WeatherControlViewModel()
        {
            Levels = new ObservableCollection<BitmapImage>();
            LevelType = new ObservableCollection<string>();

            // Subscribed before the fill loop, so every Add below already loads its icon and
            // rebuilds Code.
            this.LevelType.CollectionChanged += LevelType_CollectionChanged;

            // There are nine icon slots. Levels must get its slot before LevelType does, because
            // the LevelType handler writes into Levels at the same index and would otherwise go
            // out of range.
            for (int index = 0; index < 9; index++)
            {
                Levels.Add(new BitmapImage());
                LevelType.Add("0");
            }

            // Raises a Replace, so slot 0 shows the shadow image until weather data arrives. Code
            // becomes "#00000000".
            LevelType[0] = "#";

            this.weather = GlobalRepositoryCache.WeatherInfoViewModel;
            // Subscribed last, after both collections have their nine slots, because the handler
            // writes into them.
            this.weather.CollectionChanged += Weather_CollectionChanged;
        }

        private void Weather_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Day 0 and Day 1 both mean today. For example, Day 3 gives index 2, the day after
            // tomorrow.
            int index = Math.Max(Day - 1, 0);

            // If there is no entry for that day yet, the previously shown values stay.
            if (index >= weather.Count)
            {
                return;
            }

        // Only today shows the "Heute: " label and the detail area. Later days show the weekday
        // name and hide the details.
        if (index == 0)
            {
                DayName = "Heute: ";
                DetailVisibile = Visibility.Visible;
            }
            else
            {
                DateTime day = DateTime.Now;
                day = day.AddDays(index);

                // Full weekday name in the current culture.
                DayName = day.ToString("dddd");
                DetailVisibile = Visibility.Collapsed;
            }

            var w = weather[index];

            Current = w.Current;
            Humidity = w.Humidity;
            Wind = w.Wind;
            Min = w.Min;
            Max = w.Max;

            string code = w.Code;

            // A code shorter than nine characters leaves the remaining slots at "0", which shows
            // no icon. Characters past the ninth are ignored. For example, "35" gives "350000000".
            for (int xIndex = 0; xIndex < 9; xIndex++)
            {
                if (code.Length > xIndex)
                {
                    // Each indexer assignment raises Replace even when the value is unchanged, so
                    // every slot's image is reloaded and Code is rebuilt nine times.
                    LevelType[xIndex] = code[xIndex].ToString();
                }
                else
                {
                    LevelType[xIndex] = "0";
                }
            }

            // IsDataAvailable has no setter, so its change must be announced here.
            OnPropertyChanged("IsDataAvailable");
        }

        private void LevelType_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Replace load an image. Both always carry exactly one item, which is why
            // NewItems[0] and NewStartingIndex suffice.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                string type = Convert(e.NewItems[0] as string);

                GlobalDispatcher.InvokeIfRequired(delegate
                {
                    // "0" maps to "none". An empty image clears the slot instead of loading a
                    // file.
                    if ("none".Equals(type))
                    {
                        Levels[e.NewStartingIndex] = new BitmapImage();
                        return;
                    }

                    BitmapImage i = new BitmapImage();
                    i.BeginInit();
                    // The converted name is the file name, so "3" loads sun.png. A character not
                    // in the table is used unchanged as the name.
                    i.UriSource = new Uri("pack://application:,,,/brariZo;component/Resources/Images/Weather/" + type + ".png");
                    i.EndInit();
                    Levels[e.NewStartingIndex] = i;
                });
            }

            // Code always mirrors the nine slots concatenated in order, for example "#00000000"
            // right after construction.
            StringBuilder builder = new StringBuilder();

            foreach (var item in LevelType)
            {
                builder.Append(item);
            }

            Code = builder.ToString();
        }

        #region HelperMethods

        /// <summary>
        /// Konvertiert diesen String wert in eine für das Control verständlichen Wert
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string Convert(string value)
        {
            // Only the digits, the lower-case letters a to j and "#" are mapped. Any other value
            // passes through unchanged.
            switch (value)
            {
                case "0": return "none";
                case "1": return "smallsun";
                case "2": return "smallmoon";
                case "3": return "sun";
                case "4": return "moon";
                case "5": return "cloudy";
                case "6": return "bigcloud";
                case "7": return "blackcloud";
                case "8": return "smallsnow";
                case "9": return "snow";
                case "a": return "extraSnow";
                case "b": return "extraRain";
                case "c": return "smallrain";
                case "d": return "rain";
                case "e": return "bigrain";
                case "f": return "smallcloud";
                case "g": return "flash";
                case "h": return "cold";
                case "i": return "hot";
                case "j": return "wind";
                case "#": return "shadow";
                default: return value;
            }
        }

        #endregion
    }
}
