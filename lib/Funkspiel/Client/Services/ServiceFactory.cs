using System;
using System.Collections.Generic;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Liefert je Diensttyp eine einzige Instanz.
    /// </summary>
    public static class ServiceFactory
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Ruft die Instanz des Dienstes ab und legt sie beim ersten Aufruf an
        /// </summary>
        /// <typeparam name="T">Der Typ des Dienstes</typeparam>
        public static T Get<T>()
        {
            lock (services)
            {
                object service;
                if (!services.TryGetValue(typeof(T), out service))
                {
                    service = Activator.CreateInstance<T>();
                    services[typeof(T)] = service;
                }

                return (T)service;
            }
        }
    }
}
