using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace QUAREFEN.Workspace
{
    /// <summary>
    /// Führt Aufrufe im Thread der Oberfläche aus. Ohne Anwendung (z. B. in Tests) wird direkt im
    /// aufrufenden Thread ausgeführt.
    /// </summary>
    public static class GlobalDispatcher
    {
        /// <summary>
        /// True, sobald feststeht, dass keine WPF-Anwendung geladen werden kann
        /// </summary>
        private static bool noApplication;

        /// <summary>
        /// Der Dispatcher der laufenden Anwendung, oder null
        /// </summary>
        private static Dispatcher Dispatcher
        {
            get
            {
                if (noApplication)
                {
                    return null;
                }

                try
                {
                    return GetApplicationDispatcher();
                }
                catch (Exception)
                {
                    // PresentationFramework fehlt (z. B. unter Mono).
                    noApplication = true;
                    return null;
                }
            }
        }

        /// <summary>
        /// True, wenn der Aufruf nicht im Thread der Oberfläche erfolgt
        /// </summary>
        public static bool InvokeRequired
        {
            get
            {
                var dispatcher = Dispatcher;
                return dispatcher != null && !dispatcher.CheckAccess();
            }
        }

        /// <summary>
        /// Führt die Methode im Thread der Oberfläche aus und wartet auf ihr Ende.
        /// </summary>
        public static object Invoke(Delegate method, params object[] args)
        {
            var dispatcher = Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return method.DynamicInvoke(args);
            }

            return dispatcher.Invoke(method, args);
        }

        /// <summary>
        /// Führt die Aktion aus, bei Bedarf im Thread der Oberfläche.
        /// </summary>
        public static void InvokeIfRequired(Action action)
        {
            var dispatcher = Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                // Invoke(Delegate, object[]): die Überladung mit Action fehlt in WindowsBase unter Mono.
                dispatcher.Invoke((Delegate)action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Einzige Stelle, die PresentationFramework berührt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher GetApplicationDispatcher()
        {
            var application = System.Windows.Application.Current;
            return application == null ? null : application.Dispatcher;
        }
    }
}
