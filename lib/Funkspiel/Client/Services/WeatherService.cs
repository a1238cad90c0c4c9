using System.Collections.Generic;
using System.Threading.Tasks;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Die Wetterdaten des Servers und ihre Einstellung
    /// </summary>
    public class WeatherService : BaseService
    {
        private readonly object sync = new object();
        private WeatherInfoRepository repository;

        /// <summary>
        /// Die Wetterdaten ab heute, je Tag ein Eintrag. Sie werden beim ersten Aufruf im
        /// Hintergrund geladen; <paramref name="refresh"/> lädt sie neu.
        /// </summary>
        public WeatherInfoRepository GetList(bool refresh)
        {
            lock (sync)
            {
                if (repository == null)
                {
                    repository = new WeatherInfoRepository();
                    Load();
                }
                else if (refresh)
                {
                    Load();
                }

                return repository;
            }
        }

        /// <summary>
        /// Woher die Wetterdaten stammen
        /// </summary>
        public WeatherMode GetMode()
        {
            return Server.WeatherMode;
        }

        public void SetMode(WeatherMode mode)
        {
            Server.WeatherMode = mode;
        }

        /// <summary>
        /// Der Ort für <see cref="WeatherMode.Local"/>
        /// </summary>
        public string GetLocal()
        {
            return Server.WeatherPlace;
        }

        /// <summary>
        /// Stellt auf <see cref="WeatherMode.Local"/> mit dem Ort <paramref name="place"/>
        /// </summary>
        public void SetLocal(string place)
        {
            Server.WeatherPlace = place;
            Server.WeatherMode = WeatherMode.Local;
        }

        private void Load()
        {
            WeatherInfoRepository list = repository;
            list.IsLoading = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    List<WeatherInfo> days = Server.GetWeatherDays();
                    GlobalDispatcher.InvokeIfRequired(() =>
                    {
                        list.Clear();
                        foreach (WeatherInfo day in days)
                        {
                            list.Add(day);
                        }
                    });
                }
                finally
                {
                    list.IsLoading = false;
                }
            });
        }
    }
}
