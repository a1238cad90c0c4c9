// Stand-in for the brariZo game server ("Funkspiel" server) that the client services talk to.
// In-process and in memory: it keeps what it is given and answers from that; nothing is canned.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Repository;
using FileInfo = QUAREFEN.Funkspiel.Common.FileInfo;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Der Spielserver im Speicher. Tests rufen seine Methoden direkt auf, um ihn zu füllen.
    /// </summary>
    public class GameServer
    {
        private static readonly object instanceLock = new object();
        private static GameServer instance;

        private readonly object sync = new object();
        private readonly Dictionary<string, string> configuration = new Dictionary<string, string>();
        private readonly List<string> errorReports = new List<string>();
        private readonly Dictionary<GenericServiceType, List<EntityBase>> lists = new Dictionary<GenericServiceType, List<EntityBase>>();
        private readonly Dictionary<GenericServiceType, int> lastIds = new Dictionary<GenericServiceType, int>();
        private readonly Dictionary<int, DateTime> bans = new Dictionary<int, DateTime>();
        private readonly List<KeyValuePair<GenericServiceType, Action<CollectionChangedInfo>>> clients = new List<KeyValuePair<GenericServiceType, Action<CollectionChangedInfo>>>();
        private readonly Dictionary<object, KeyValuePair<int, Action<string>>> pagers = new Dictionary<object, KeyValuePair<int, Action<string>>>();
        private readonly List<WeatherInfo> weatherDays = new List<WeatherInfo>();
        private readonly List<KeyValuePair<FileInfo, byte[]>> files = new List<KeyValuePair<FileInfo, byte[]>>();
        private bool isRunning = true;
        private Version minimumVersion;

        /// <summary>
        /// Der eine Spielserver
        /// </summary>
        public static GameServer Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new GameServer();
                    }

                    return instance;
                }
            }
        }

        private GameServer()
        {
            Id = Guid.NewGuid();
            Name = "brariZo";
            AvailableSpace = 10 * 1024 * 1024;
        }

        /// <summary>
        /// Die Kennung des Servers (beim Gateway und bei der Lizenz)
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Der Name des Funkspiels
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Die Nachrichten der Startseite
        /// </summary>
        public string News { get; set; }

        /// <summary>
        /// Die Kurznachricht der Startseite
        /// </summary>
        public string ShortNews { get; set; }

        #region Running

        /// <summary>
        /// Meldet, dass der Server startet oder anhält
        /// </summary>
        public event EventHandler RunningChanged;

        /// <summary>
        /// True, solange der Server läuft
        /// </summary>
        public bool IsRunning
        {
            get { return isRunning; }
        }

        public void Start()
        {
            SetRunning(true);
        }

        public void Stop()
        {
            SetRunning(false);
        }

        private void SetRunning(bool value)
        {
            if (isRunning == value)
            {
                return;
            }

            isRunning = value;
            EventHandler handler = RunningChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion Running

        #region Version

        /// <summary>
        /// Meldet, dass sich die kleinste zugelassene Programmversion geändert hat
        /// </summary>
        public event EventHandler MinimumVersionChanged;

        /// <summary>
        /// Die kleinste Programmversion, die sich anmelden darf; null lässt jede zu
        /// </summary>
        public Version MinimumVersion
        {
            get { return minimumVersion; }
            set
            {
                minimumVersion = value;
                EventHandler handler = MinimumVersionChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// True, wenn die Programmversion älter als die kleinste zugelassene ist
        /// </summary>
        public bool IsOldVersion(Version clientVersion)
        {
            return minimumVersion != null && (clientVersion == null || clientVersion < minimumVersion);
        }

        #endregion Version

        #region Lists

        /// <summary>
        /// Meldet einen Client-Dienst an, dem die Änderungen der Liste <paramref name="type"/>
        /// zugestellt werden
        /// </summary>
        public void Connect(GenericServiceType type, Action<CollectionChangedInfo> client)
        {
            lock (sync)
            {
                clients.Add(new KeyValuePair<GenericServiceType, Action<CollectionChangedInfo>>(type, client));
            }
        }

        /// <summary>
        /// Die gespeicherten Entitäten einer Art
        /// </summary>
        public List<EntityBase> GetList(GenericServiceType type)
        {
            lock (sync)
            {
                return new List<EntityBase>(GetStored(type));
            }
        }

        /// <summary>
        /// Eine noch nicht vergebene Id: die höchste gespeicherte (oder zuletzt vergebene) + 1
        /// </summary>
        public int GetNewId(GenericServiceType type)
        {
            lock (sync)
            {
                int id;
                lastIds.TryGetValue(type, out id);
                foreach (EntityBase entity in GetStored(type))
                {
                    id = Math.Max(id, entity.Id);
                }

                id++;
                lastIds[type] = id;
                return id;
            }
        }

        /// <summary>
        /// Speichert eine Entität; eine ohne Id (0 oder kleiner) bekommt eine neue. Eine mit der Id
        /// einer gespeicherten ersetzt diese. Die Clients erhalten ein Add oder Replace.
        /// </summary>
        public void Save(GenericServiceType type, EntityBase entity, Guid sender)
        {
            NotifyCollectionChangedAction action;
            lock (sync)
            {
                if (entity.Id <= 0)
                {
                    entity.Id = GetNewId(type);
                }

                List<EntityBase> stored = GetStored(type);
                int index = stored.FindIndex(e => e.Id == entity.Id);
                if (index < 0)
                {
                    stored.Add(entity);
                    action = NotifyCollectionChangedAction.Add;
                }
                else
                {
                    stored[index] = entity;
                    action = NotifyCollectionChangedAction.Replace;
                }
            }

            Push(type, new CollectionChangedInfo(sender, action, entity, new List<string>()));
        }

        /// <summary>
        /// Löscht die Entität mit der Id von <paramref name="entity"/>; die Clients erhalten ein Remove.
        /// </summary>
        public void Delete(GenericServiceType type, EntityBase entity, Guid sender)
        {
            lock (sync)
            {
                GetStored(type).RemoveAll(e => e.Id == entity.Id);
            }

            Push(type, new CollectionChangedInfo(sender, NotifyCollectionChangedAction.Remove, entity, new List<string>()));
            if (type == GenericServiceType.User)
            {
                OnUserInvalidated(entity.Id);
            }
        }

        /// <summary>
        /// Verteilt die Änderung eines Clients an alle Clients. Ein neuer Fahrzeugstatus geht
        /// außerdem an TeamSpeak, wenn das in den Einstellungen eingeschaltet ist.
        /// </summary>
        public void OnCollectionChanged(GenericServiceType type, CollectionChangedInfo info)
        {
            Push(type, info);

            Vehicle vehicle = info.Item as Vehicle;
            bool activated;
            if (type == GenericServiceType.Vehicle && vehicle != null && info.Action == NotifyCollectionChangedAction.Replace
                && info.ChangedProperties.Contains("State") && !string.IsNullOrEmpty(vehicle.State)
                && bool.TryParse(GetConfiguration(ConfigurationKey.VehicleStateActivated.ToString()), out activated) && activated)
            {
                SendTeamSpeak(GetConfiguration(ConfigurationKey.VehicleStatePrefix.ToString()) + vehicle.Name + ": " + vehicle.State);
            }
        }

        private void Push(GenericServiceType type, CollectionChangedInfo info)
        {
            List<Action<CollectionChangedInfo>> receivers;
            lock (sync)
            {
                receivers = clients.Where(c => c.Key == type).Select(c => c.Value).ToList();
            }

            foreach (Action<CollectionChangedInfo> receiver in receivers)
            {
                receiver(info);
            }
        }

        private List<EntityBase> GetStored(GenericServiceType type)
        {
            List<EntityBase> stored;
            if (!lists.TryGetValue(type, out stored))
            {
                stored = new List<EntityBase>();
                lists[type] = stored;
            }

            return stored;
        }

        #endregion Lists

        #region Accounts

        /// <summary>
        /// Legt einen Benutzer an (oder ersetzt den mit seiner Id), wie es die Benutzerverwaltung tut
        /// </summary>
        public void AddUser(User user)
        {
            Save(GenericServiceType.User, user, Guid.Empty);
            user.IsDirty = false;
            user.ChangeState = ChangeState.Unchanged;
        }

        /// <summary>
        /// Sperrt den Benutzer <paramref name="userId"/> bis <paramref name="until"/>
        /// </summary>
        public void Ban(int userId, DateTime until)
        {
            lock (sync)
            {
                bans[userId] = until;
            }

            if (until > DateTime.Now)
            {
                OnUserInvalidated(userId);
            }
        }

        /// <summary>
        /// Meldet, dass ein Benutzer gelöscht oder gesperrt wurde (seine Id)
        /// </summary>
        public event Action<int> UserInvalidated;

        private void OnUserInvalidated(int userId)
        {
            Action<int> handler = UserInvalidated;
            if (handler != null)
            {
                handler(userId);
            }
        }

        /// <summary>
        /// Prüft eine Anmeldung: Name und verschlüsseltes Passwort müssen zu einem gespeicherten
        /// Benutzer passen, seine Sperre muss abgelaufen und die Version zugelassen sein.
        /// </summary>
        /// <param name="credentials">Bei Erfolg die Zugangsdaten mit einer neuen Kennung, sonst null</param>
        public AuthenticationResult Login(string name, string cryptedPassword, Version clientVersion, out Credentials credentials)
        {
            credentials = null;
            User user;
            DateTime bannedTime;
            lock (sync)
            {
                user = GetStored(GenericServiceType.User).OfType<User>().FirstOrDefault(u => u.Name == name && u.CryptedPassword == cryptedPassword);
                if (user == null || !bans.TryGetValue(user.Id, out bannedTime))
                {
                    bannedTime = DateTime.MinValue;
                }
            }

            if (user == null)
            {
                return new AuthenticationResult(AuthenticationResultType.WrongLogin, null, bannedTime, null);
            }

            if (bannedTime > DateTime.Now)
            {
                return new AuthenticationResult(AuthenticationResultType.Banned, null, bannedTime, null);
            }

            if (IsOldVersion(clientVersion))
            {
                return new AuthenticationResult(AuthenticationResultType.OldVersion, null, bannedTime, null);
            }

            user.LastLogin = DateTime.Now;
            user.IsOnline = true;
            user.IsDirty = false;
            user.ChangeState = ChangeState.Unchanged;
            credentials = new Credentials(user, Guid.NewGuid());
            return new AuthenticationResult(AuthenticationResultType.LoggedIn, user, bannedTime, BillingServer.Instance.PackageInfo);
        }

        #endregion Accounts

        #region Configuration

        /// <summary>
        /// Meldet einen geänderten Konfigurationswert (Schlüssel, Wert)
        /// </summary>
        public event Action<string, string> ConfigurationChanged;

        public string GetConfiguration(string key)
        {
            lock (sync)
            {
                string value;
                return configuration.TryGetValue(key, out value) ? value : null;
            }
        }

        public void SetConfiguration(string key, string value)
        {
            lock (sync)
            {
                configuration[key] = value;
            }

            Action<string, string> handler = ConfigurationChanged;
            if (handler != null)
            {
                handler(key, value);
            }
        }

        #endregion Configuration

        #region Pagers

        /// <summary>
        /// Meldet einen Melder für den Benutzer <paramref name="userId"/> an (ein weiterer Aufruf mit
        /// demselben <paramref name="pager"/> ersetzt die Anmeldung)
        /// </summary>
        public void RegisterPager(object pager, int userId, Action<string> receive)
        {
            lock (sync)
            {
                pagers[pager] = new KeyValuePair<int, Action<string>>(userId, receive);
            }
        }

        /// <summary>
        /// Alarmiert den Einsatz: sein Alarmtext geht an jeden Melder, dessen Benutzer im Einsatz oder
        /// in einer seiner Schleifen ist (aus einer Schleife ohne "alle alarmieren" nicht an Benutzer,
        /// deren Fahrzeug einen nicht alarmierbaren Status hat), und an TeamSpeak.
        /// </summary>
        public void Alert(Mission mission)
        {
            string text = GetAlertText(mission);
            var userIds = new HashSet<int>();
            List<KeyValuePair<int, Action<string>>> receivers;
            lock (sync)
            {
                foreach (User user in mission.Users)
                {
                    userIds.Add(user.Id);
                }

                foreach (Group missionGroup in mission.Groups)
                {
                    Group group = GetStored(GenericServiceType.Group).OfType<Group>().FirstOrDefault(g => g.Id == missionGroup.Id) ?? missionGroup;
                    foreach (User user in group.Users)
                    {
                        if (group.AlertAll || IsAlertable(user.Id))
                        {
                            userIds.Add(user.Id);
                        }
                    }
                }

                receivers = pagers.Values.Where(p => userIds.Contains(p.Key)).ToList();
            }

            foreach (KeyValuePair<int, Action<string>> receiver in receivers)
            {
                receiver.Value(text);
            }

            SendTeamSpeak(GetConfiguration(ConfigurationKey.MissionPrefix.ToString()) + text);
        }

        /// <summary>
        /// Der Alarmtext eines Einsatzes: Nummer, Stichwort, Straße, Ort, Objekt und Sonstiges
        /// </summary>
        private static string GetAlertText(Mission mission)
        {
            var parts = new List<string> { mission.Keyword == null ? null : mission.Keyword.Value, mission.Street, mission.City, mission.Object, mission.Other };
            return (mission.Number + ": " + string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p)))).TrimEnd(' ', ':');
        }

        /// <summary>
        /// False, wenn ein Fahrzeug des Benutzers einen Status mit der Sonderfunktion "nicht
        /// alarmierbar" hat
        /// </summary>
        private bool IsAlertable(int userId)
        {
            foreach (Vehicle vehicle in GetStored(GenericServiceType.Vehicle).OfType<Vehicle>().Where(v => v.UserId == userId))
            {
                if (GetStored(GenericServiceType.State).OfType<State>().Any(s => s.SpecialFunction == SpecialFunction.NotAlertable && string.Equals(s.Name, vehicle.State, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Pagers

        #region TeamSpeak

        /// <summary>
        /// Sendet eine Lagemeldung an TeamSpeak: mit Einsatznummer unter dem Präfix für Einsätze,
        /// sonst unter dem Präfix der Kommunikation. TeamSpeak kennt nur Textnachrichten, daher wird
        /// jede Art gleich gesendet.
        /// </summary>
        public void AlertTeamSpeak(string text, string number, TeamspeakAlertMode mode)
        {
            if (number == null)
            {
                SendTeamSpeak(GetConfiguration(ConfigurationKey.StatusReportCommunicationPrefix.ToString()) + text);
            }
            else
            {
                SendTeamSpeak(GetConfiguration(ConfigurationKey.StatusReportMissionPrefix.ToString()) + number + ": " + text);
            }
        }

        /// <summary>
        /// Sendet die Nachricht an jeden in der Konfiguration gespeicherten, aktiven TeamSpeak-Server;
        /// Fehler werden als Fehlerbericht abgelegt.
        /// </summary>
        private void SendTeamSpeak(string message)
        {
            if (bool.TrueString.Equals(GetConfiguration("TS2IsActive")))
            {
                var server = new TeamSpeak2Server();
                server.LoginType = GetConfiguration("TS2LoginType");
                SendTeamSpeak(server, "TS2", message);
            }

            if (bool.TrueString.Equals(GetConfiguration("TS3IsActive")))
            {
                var server = new TeamSpeak3Server();
                server.ServerAlias = GetConfiguration("TS3ServerAlias");
                SendTeamSpeak(server, "TS3", message);
            }
        }

        private void SendTeamSpeak(TeamSpeakServer server, string prefix, string message)
        {
            int port;
            server.Server = GetConfiguration(prefix + "Server");
            server.User = GetConfiguration(prefix + "User");
            server.Password = GetConfiguration(prefix + "Password");
            if (int.TryParse(GetConfiguration(prefix + "Port"), out port))
            {
                server.Port = port;
            }

            if (int.TryParse(GetConfiguration(prefix + "QueryPort"), out port))
            {
                server.QueryPort = port;
            }

            try
            {
                server.Send(message);
            }
            catch (Exception exception)
            {
                ReportError(prefix + ": " + exception);
            }
        }

        #endregion TeamSpeak

        #region Files

        /// <summary>
        /// Der Speicherplatz des Dateispeichers in Bytes
        /// </summary>
        public double AvailableSpace { get; set; }

        /// <summary>
        /// Der belegte Speicherplatz in Bytes
        /// </summary>
        public double UsedSpace
        {
            get
            {
                lock (sync)
                {
                    return files.Sum(f => f.Key.Size);
                }
            }
        }

        /// <summary>
        /// Legt eine Datei im Dateispeicher ab (eine gleichnamige wird ersetzt)
        /// </summary>
        /// <returns>Die Angaben zur abgelegten Datei</returns>
        public FileInfo AddFile(string name, byte[] content)
        {
            lock (sync)
            {
                int index = files.FindIndex(f => f.Key.Name == name);
                var file = new FileInfo(name, DateTime.Now, content.Length, name);
                file.Id = index < 0 ? files.Select(f => f.Key.Id).DefaultIfEmpty(0).Max() + 1 : files[index].Key.Id;
                file.IsDirty = false;
                file.ChangeState = ChangeState.Unchanged;
                var entry = new KeyValuePair<FileInfo, byte[]>(file, content);
                if (index < 0)
                {
                    files.Add(entry);
                }
                else
                {
                    files[index] = entry;
                }

                return file;
            }
        }

        /// <summary>
        /// Die Angaben zu allen Dateien des Dateispeichers
        /// </summary>
        public List<FileInfo> GetFiles()
        {
            lock (sync)
            {
                return files.Select(f => f.Key).ToList();
            }
        }

        /// <summary>
        /// Der Inhalt der Datei mit dem Serverpfad <paramref name="path"/>; null, wenn es sie nicht gibt
        /// </summary>
        public byte[] ReadFile(string path)
        {
            lock (sync)
            {
                return files.Where(f => f.Key.Path == path).Select(f => f.Value).FirstOrDefault();
            }
        }

        #endregion Files

        #region Export

        /// <summary>
        /// Der Ordner, in dem der Server die exportierte Unwetterkarte veröffentlicht
        /// </summary>
        public string ExportFolder
        {
            get { return Path.Combine(ConfigurationBase.ApplicationData, "GameServer", "Export"); }
        }

        /// <summary>
        /// Veröffentlicht die Unwetterkarte: schreibt das Bild und die Seite, in der "{0}" die Adresse
        /// des Bildes wird
        /// </summary>
        /// <returns>Die Adresse der Seite</returns>
        public string Export(string html, byte[] image)
        {
            Directory.CreateDirectory(ExportFolder);
            string imagePath = Path.Combine(ExportFolder, "Unwetter.png");
            string pagePath = Path.Combine(ExportFolder, "Unwetter.php");
            File.WriteAllBytes(imagePath, image);
            File.WriteAllText(pagePath, html.Replace("{0}", "Unwetter.png"));
            return new Uri(pagePath).AbsoluteUri;
        }

        #endregion Export

        #region Weather

        /// <summary>
        /// Woher die Wetterdaten stammen
        /// </summary>
        public WeatherMode WeatherMode { get; set; }

        /// <summary>
        /// Der Ort für <see cref="WeatherMode.Local"/>
        /// </summary>
        public string WeatherPlace { get; set; }

        /// <summary>
        /// Fügt die Wetterdaten des nächsten Tages hinzu (der erste ist heute)
        /// </summary>
        public void AddWeatherDay(WeatherInfo day)
        {
            lock (sync)
            {
                weatherDays.Add(day);
            }
        }

        /// <summary>
        /// Die Wetterdaten, ab heute je ein Tag
        /// </summary>
        public List<WeatherInfo> GetWeatherDays()
        {
            lock (sync)
            {
                return new List<WeatherInfo>(weatherDays);
            }
        }

        #endregion Weather

        #region Error reports

        /// <summary>
        /// Die eingegangenen Fehlerberichte
        /// </summary>
        public List<string> ErrorReports
        {
            get
            {
                lock (sync)
                {
                    return new List<string>(errorReports);
                }
            }
        }

        public void ReportError(string report)
        {
            lock (sync)
            {
                errorReports.Add(report);
            }
        }

        #endregion Error reports
    }
}
