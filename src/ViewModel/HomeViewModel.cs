/*
 * Home page view model: the caption and text are read once from configuration, and the weather
 * area's visibility follows the package setting. Both news strings start loading asynchronously in
 * the constructor. Each one arrives later through a private setter that raises a change
 * notification, so the view updates when it lands.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class HomeViewModel : LstWindowWorkspaceViewModel
    {
        #region Message

        /// <summary>
        /// Die News als String
        /// </summary>
        public string Message
        {
            get
            {
                return _NOTUSE_Message;
            }
            private set
            {
                // Assigning the same text again raises no notification.
                if (Equals(_NOTUSE_Message, value))
                {
                    return;
                }
                _NOTUSE_Message = value;
                RaisePropertyChanged(() => Message);
            }
        }
        private string _NOTUSE_Message;

        #endregion
        #region ShortNews

        /// <summary>
        /// Die News als String
        /// </summary>
        public string ShortNews
        {
            get
            {
                return _NOTUSE_ShortNews;
            }
            private set
            {
                if (Equals(_NOTUSE_ShortNews, value))
                {
                    return;
                }
                _NOTUSE_ShortNews = value;
                RaisePropertyChanged(() => ShortNews);
            }
        }
        private string _NOTUSE_ShortNews;

        #endregion

        public ConfigurationService Service
        {
            get
            {
                return ServiceFactory.Get<ConfigurationService>();
            }
        }

        public String Caption
        {
            get;
            set;
        }

        public String Text
        {
            get;
            set;
        }

        /// <summary>
        /// Wenn kein Wetter verfügbar ist einblenden
        /// </summary>
        public Visibility ShowWeather
        {
            get;
            private set;
        }


        public HomeViewModel()
            : base()
        {
            //Kein Caption
            DisplayName = "  QUAREFEN ";

            // Read once at construction; values saved later through HomeSetupViewModel are not
            // picked up by this instance.
            Caption = Service.Get(ConfigurationKey.HomePageCaption);
            Text = Service.Get(ConfigurationKey.HomePageText);

            ShowWeather = PackageHelper.IsWeatherEnabled ? Visibility.Visible : Visibility.Collapsed;

            //News
            ServiceFactory.Get<CommonService>().LoadNewsAsync().ContinueWith(t => Message = t.Result, TaskContinuationOptions.OnlyOnRanToCompletion);

            //Short News
            ServiceFactory.Get<CommonService>().LoadShortNewsAsync().ContinueWith(t => ShortNews = t.Result, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

    }
}
