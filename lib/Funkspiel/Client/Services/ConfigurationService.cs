using System.Collections.Generic;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Liest und schreibt die Einstellungen des Servers und meldet ihre Änderungen.
    /// </summary>
    public class ConfigurationService : BaseService
    {
        /// <summary>
        /// Behandelt die Änderung eines Wertes
        /// </summary>
        /// <param name="key">Der Schlüssel</param>
        /// <param name="value">Der neue Wert</param>
        public delegate void ChangedEventHandler(string key, object value);

        private readonly Dictionary<string, List<ChangedEventHandler>> notifications = new Dictionary<string, List<ChangedEventHandler>>();

        public ConfigurationService()
        {
            Server.ConfigurationChanged += Server_ConfigurationChanged;
        }

        /// <summary>
        /// Ruft einen Wert ab; null, wenn keiner gesetzt ist
        /// </summary>
        public string Get(string key)
        {
            return Server.GetConfiguration(key);
        }

        public string Get(ConfigurationKey key)
        {
            return Get(key.ToString());
        }

        /// <summary>
        /// Setzt einen Wert am Server
        /// </summary>
        public void Set(string key, string value)
        {
            Server.SetConfiguration(key, value);
        }

        public void Set(ConfigurationKey key, string value)
        {
            Set(key.ToString(), value);
        }

        /// <summary>
        /// Ruft <paramref name="handler"/> bei jeder Änderung des Wertes <paramref name="key"/> auf
        /// </summary>
        public void AddNotification(string key, ChangedEventHandler handler)
        {
            lock (notifications)
            {
                List<ChangedEventHandler> handlers;
                if (!notifications.TryGetValue(key, out handlers))
                {
                    handlers = new List<ChangedEventHandler>();
                    notifications[key] = handlers;
                }

                handlers.Add(handler);
            }
        }

        private void Server_ConfigurationChanged(string key, string value)
        {
            List<ChangedEventHandler> handlers;
            lock (notifications)
            {
                if (!notifications.TryGetValue(key, out handlers))
                {
                    return;
                }

                handlers = new List<ChangedEventHandler>(handlers);
            }

            foreach (ChangedEventHandler handler in handlers)
            {
                handler(key, value);
            }
        }
    }
}
