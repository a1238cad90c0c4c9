using System;
using System.Threading.Tasks;
using QUAREFEN.Core;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Allgemeines zum Server: seine Kennung, ob er erreichbar ist, seine Nachrichten und seine
    /// Hinweise an diesen Client (<see cref="IsOldVersion"/>, <see cref="IsInvalidUser"/>).
    /// </summary>
    public class CommonService : BaseService
    {
        private bool _NOTUSE_IsOldVersion;
        private bool _NOTUSE_IsInvalidUser;

        public CommonService()
        {
            Server.RunningChanged += (sender, e) => OnPropertyChanged("IsOnline");
            Server.MinimumVersionChanged += (sender, e) => IsOldVersion = Server.IsOldVersion(VersionHelper.GetVersion().Version);
            Server.UserInvalidated += Server_UserInvalidated;
        }

        /// <summary>
        /// Die Kennung des Servers
        /// </summary>
        public Guid Id
        {
            get { return Server.Id; }
        }

        /// <summary>
        /// True, solange der Server erreichbar ist
        /// </summary>
        public bool IsOnline
        {
            get { return Server.IsRunning; }
        }

        /// <summary>
        /// True, sobald der Server dieses Programm als zu alt meldet
        /// </summary>
        public bool IsOldVersion
        {
            get { return _NOTUSE_IsOldVersion; }
            private set
            {
                if (_NOTUSE_IsOldVersion == value)
                {
                    return;
                }

                _NOTUSE_IsOldVersion = value;
                OnPropertyChanged("IsOldVersion");
            }
        }

        /// <summary>
        /// True, sobald der Server den angemeldeten Benutzer gelöscht oder gesperrt hat
        /// </summary>
        public bool IsInvalidUser
        {
            get { return _NOTUSE_IsInvalidUser; }
            private set
            {
                if (_NOTUSE_IsInvalidUser == value)
                {
                    return;
                }

                _NOTUSE_IsInvalidUser = value;
                OnPropertyChanged("IsInvalidUser");
            }
        }

        /// <summary>
        /// Lädt die Nachrichten des Servers
        /// </summary>
        public Task<string> LoadNewsAsync()
        {
            return Task.Factory.StartNew(() => Server.News);
        }

        /// <summary>
        /// Lädt die Kurznachricht des Servers
        /// </summary>
        public Task<string> LoadShortNewsAsync()
        {
            return Task.Factory.StartNew(() => Server.ShortNews);
        }

        private void Server_UserInvalidated(int userId)
        {
            Credentials credentials = ServiceFactory.Get<AuthenticationService>().Credentials;
            if (credentials != null && credentials.User.Id == userId)
            {
                IsInvalidUser = true;
            }
        }
    }
}
