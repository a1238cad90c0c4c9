/*
 * Base for services that reach the game server through the shared GameServer.Instance and report
 * changes to their own properties through INotifyPropertyChanged.
 */
using System.ComponentModel;
using QUAREFEN.Stubs;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Basis der Dienste, die mit dem Spielserver sprechen.
    /// </summary>
    public abstract class BaseService : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Der Spielserver
        /// </summary>
        protected GameServer Server
        {
            get { return GameServer.Instance; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied first so that a handler removed on another thread between the
            // check and the call cannot leave the call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
