using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Model
{
    /// <summary>
    /// Die lokale Konfiguration des Programms
    /// </summary>
    [Obsolete]
    public class Configuration
    {
        /// <summary>
        /// Der Name des ConfigurationNode's
        /// </summary>
        protected const string CONFIGURATIONNODENAME = "Configuration";

        /// <summary>
        /// Gibt die Singleton-Instanz dieses <see cref="Configuration"/> an
        /// </summary>
        protected static Configuration Instance
        {
            get
            {
                // Created on first access. LoginConfiguration keeps its own instance, so this one
                // always reads and writes common.config.
                if (_NOTUSE_Instance == null)
                {
                    _NOTUSE_Instance = new Configuration();
                }

                return _NOTUSE_Instance;
            }
            set
            {
                _NOTUSE_Instance = value;
            }
        }

        /// <summary>
        /// Die Singleton-Instanz dieser Repository-Klasse
        /// </summary>
        private static Configuration _NOTUSE_Instance;

        /// <summary>
        /// Der Pfad wo die Datei geladen wird und gespeicher
        /// </summary>
        protected virtual string SavePath
        {
            get
            {
                // Stored as common.config in ConfigurationBase.ApplicationData. LoginConfiguration
                // overrides this path.
                return ConfigurationBase.ApplicationData + "\\common.config";
            }
        }

        /// <summary>
        /// Gibt die Konfigurationsdatei die geladen wurde an
        /// </summary>
        protected XmlDocument ConfigurationFile
        {
            get
            {
                if (_NOTUSE_ConfigurationFile == null)
                {
                    // Loaded only once, on first access. A missing file gives an empty document; a
                    // malformed one keeps what was read before the error, and the next save replaces it.
                    _NOTUSE_ConfigurationFile = new XmlDocument();

                    if (File.Exists(this.SavePath))
                    {
                        try
                        {
                            _NOTUSE_ConfigurationFile.Load(this.SavePath);
                        }
                        catch (XmlException) { }
                    }

                    // A document whose first node is not the Configuration element is cleared
                    // entirely. This also applies when that first node is an XML declaration or a
                    // comment.
                    if (_NOTUSE_ConfigurationFile.FirstChild != null && _NOTUSE_ConfigurationFile.FirstChild.Name != CONFIGURATIONNODENAME)
                    {
                        _NOTUSE_ConfigurationFile.RemoveAll();
                    }

                    // After this step FirstChild is always the Configuration element, which all
                    // getters and setters rely on.
                    if (_NOTUSE_ConfigurationFile.FirstChild == null)
                    {
                        _NOTUSE_ConfigurationFile.AppendChild(_NOTUSE_ConfigurationFile.CreateElement(CONFIGURATIONNODENAME));
                    }
                }

                return _NOTUSE_ConfigurationFile;
            }
        }

        /// <summary>
        /// Ein interner Wert für <see cref="ConfigurationFile"/>
        /// </summary>
        private XmlDocument _NOTUSE_ConfigurationFile;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Configuration"/>-Klasse
        /// </summary>
        protected Configuration()
        {
            // Initialize is virtual and runs from this constructor, so an override runs before the
            // derived constructor body. It already loads the file through GetBoolean.
            Initialize();
        }

        /// <summary>
        /// Initialisiert das Programm
        /// </summary>
        protected virtual void Initialize()
        {
            // A missing or unparseable AutoSave entry counts as true.
            _NOTUSE_AutoSave = GetBoolean("AutoSave", true);
        }

        #region Save

        /// <summary>
        /// Speichert diese Konfiguration
        /// </summary>
        protected void Save()
        {
            // The directory is created first because XmlDocument.Save does not create it.
            // Exceptions from here reach the caller; SetString and SetUser swallow them.
            string directoryPath = Path.GetDirectoryName(this.SavePath);

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            this.ConfigurationFile.Save(this.SavePath);
        }

        #endregion Save

        #region Get's

        /// <summary>
        /// Ruft ein <see cref="bool"/> value auf
        /// </summary>
        /// <param name="propertyName">Der Name des Wertes</param>
        /// <returns>Der Wert</returns>
        protected bool GetBoolean(string propertyName)
        {
            return this.GetBoolean(propertyName, false);
        }

        /// <summary>
        /// Ruft ein <see cref="bool"/> value auf
        /// </summary>
        /// <param name="propertyName">Der Name des Wertes</param>
        /// <param name="defaultValue">Der Standartwert</param>
        /// <returns>Der Wert</returns>
        protected bool GetBoolean(string propertyName, bool defaultValue)
        {
            try
            {
                string value = GetString(propertyName);

                if (!string.IsNullOrEmpty(value))
                {
                    // bool.Parse accepts "True" and "false" in any letter case. Anything else
                    // throws and is turned into the default below.
                    return bool.Parse(value);
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Ruft ein <see cref="string"/> value auf
        /// </summary>
        /// <param name="propertyName">Der Name des Wertes</param>
        /// <returns>Der Wert</returns>
        protected string GetString(string propertyName)
        {
            try
            {
                // propertyName is used as an XPath below the root, so it must be a plain element
                // name. A missing entry or any error gives an empty string.
                XmlNode node = ConfigurationFile.FirstChild.SelectSingleNode(propertyName);

                if (node != null)
                {
                    return node.InnerText;
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        #endregion Get's

        #region Set's

        /// <summary>
        /// Setzt ein <see cref="bool"/> value
        /// </summary>
        /// <param name="propertyName">Der Name des Wertes</param>
        /// <param name="value">Der Wert</returns>
        protected void SetBoolean(string propertyName, bool value)
        {
            // Stored as "True" or "False", which GetBoolean parses back.
            this.SetString(propertyName, value.ToString());
        }

        /// <summary>
        /// Setzt ein <see cref="string"/> value
        /// </summary>
        /// <param name="propertyName">Der Name des Wertes</param>
        /// <param name="value">Der Wert</returns>
        protected void SetString(string propertyName, string value)
        {
            try
            {
                XmlNode target = ConfigurationFile.FirstChild.SelectSingleNode(propertyName);

                if (target == null)
                {
                    // A missing entry is created as a new element under the root.
                    target = ConfigurationFile.CreateElement(propertyName);
                    ConfigurationFile.FirstChild.AppendChild(target);
                }

                // Replaces all previous content with a single text node.
                target.RemoveAll();
                target.AppendChild(ConfigurationFile.CreateTextNode(value));

                // Every single set writes the whole file at once. Any failure, including a failed
                // save, is swallowed, so the value may only be changed in memory.
                Save();
            }
            catch
            {
            }
        }
        #endregion Set's

        #region Eigenschaften

        /// <summary>
        /// Gibt an ob die DME in einem extra Fenster dargestellt werden soll
        /// </summary>
        public static bool DMEShowInOwnWindow
        {
            // These flags read as false when there is no entry.
            get { return Instance.GetBoolean("DMEShowInOwnWindow"); }
            set { Instance.SetBoolean("DMEShowInOwnWindow", value); }
        }

        /// <summary>
        /// Gibt an ob die FMS in einem extra Fenster dargestellt werden soll
        /// </summary>
        public static bool FMSShowInOwnWindow
        {
            get { return Instance.GetBoolean("FMSShowInOwnWindow"); }
            set { Instance.SetBoolean("FMSShowInOwnWindow", value); }
        }

        /// <summary>
        /// Gibt an ob die DME dieses Fesnter im vordergrund owner window
        /// </summary>
        public static bool DMETopMostOwnWindow
        {
            get { return Instance.GetBoolean("DMETopMostOwnWindow"); }
            set { Instance.SetBoolean("DMETopMostOwnWindow", value); }
        }

        /// <summary>
        /// Gibt an ob die FMS dieses Fesnter im vordergrund owner window
        /// </summary>
        public static bool FMSTopMostOwnWindow
        {
            get { return Instance.GetBoolean("FMSTopMostOwnWindow"); }
            set { Instance.SetBoolean("FMSTopMostOwnWindow", value); }
        }

        /// <summary>
        /// Gibt den DME Skin an
        /// </summary>
        public static string DMESkin
        {
            get { return Instance.GetString("DMESkin"); }
            set { Instance.SetString("DMESkin", value); }
        }

        /// <summary>
        /// Gibt den FMS Skin an
        /// </summary>
        public static string FMSSkin
        {
            get { return Instance.GetString("FMSSkin"); }
            set { Instance.SetString("FMSSkin", value); }
        }

        /// <summary>
        /// Ein Interner Wert für <see cref="AutoSave"/>
        /// </summary>
        private bool _NOTUSE_AutoSave;

        /// <summary>
        /// Gibt an ob die Tätickeiten Automatisch gespeichert werden sollen
        /// </summary>
        public static bool AutoSave
        {
            get
            {
                return Instance._NOTUSE_AutoSave;
            }
            set
            {
                // Only a real change writes the file and raises PropertyChanged.
                if (Instance._NOTUSE_AutoSave == value)
                {
                    return;
                }

                Instance._NOTUSE_AutoSave = value;

                Instance.SetBoolean("AutoSave", value);

                Instance.OnPropertyChanged("AutoSave");
            }
        }
        #endregion Eigenschaften

        /// <summary>
        /// Tritt ein wenn sich eine Eigenschaft dieses ViewModels ändert
        /// </summary>
        private event PropertyChangedEventHandler InternPropertyChanged;

        /// <summary>
        /// Tritt ein wenn sich eine Eigenschaft dieses ViewModels ändert
        /// </summary>
        public static event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Handlers are attached to the instance that is current at subscription time.
                Instance.InternPropertyChanged += value;
            }
            remove
            {
                Instance.InternPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Tritt ein wenn sich eine Eigenschaft dieses ViewModels ändert
        /// </summary>
        /// <param name="propertyName">Der Name der Eigenschaft</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (InternPropertyChanged != null)
            {
                // The sender is the configuration instance, not null, although the public event is
                // static.
                InternPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Die Konfiguration der Angemeldet Benutzer Daten
    /// </summary>
    public class LoginConfiguration : Configuration
    {
        /// <summary>
        /// Gibt den Pfad an wo die Datei gelande wird und wohin gespeichert wird
        /// </summary>
        protected override string SavePath
        {
            get
            {
                return ConfigurationBase.ApplicationData + "\\login.config";
            }
        }

        /// <summary>
        /// Gibt die Vg-Instanz wird dieser Konfiguration
        /// </summary>
        protected static new LoginConfiguration Instance
        {
            get
            {
                // Kept apart from Configuration.Instance, so the general settings stay in
                // common.config.
                if (_NOTUSE_Instance == null)
                {
                    _NOTUSE_Instance = new LoginConfiguration();
                }

                return _NOTUSE_Instance;
            }
        }

        /// <summary>
        /// Die Singleton-Instanz dieser Konfiguration
        /// </summary>
        private static LoginConfiguration _NOTUSE_Instance;

        /// <summary>
        /// Gibt die Benutztdaten des letzen Anmeldenvorgang an
        /// </summary>
        public static User User
        {
            get
            {
                return Instance.GetUser();
            }
            set
            {
                Instance.SetUser(value);
            }
        }

        /// <summary>
        /// Gibt an ob der Benutzer automatisch angemeldet wird
        /// </summary>
        public static bool AutoLogin
        {
            get
            {
                return Instance.GetBoolean("AutoLogin");
            }
            set
            {
                Instance.SetBoolean("AutoLogin", value);
            }
        }

        /// <summary>
        /// Initialisiert das Programm
        /// </summary>
        [Obsolete]
        protected override void Initialize()
        {
            // An entry from login2.config is moved to login.config only when the new file does not
            // exist yet. Only IOException is caught; after it, whatever lies at SavePath is
            // loaded.
            string oldFilePath = ConfigurationBase.ApplicationData + "\\login2.config";

            if (File.Exists(oldFilePath) && !File.Exists(SavePath))
            {
                try
                {
                    File.Move(oldFilePath, SavePath);
                }
                catch (IOException) { }
            }

            // Must come after the move so that base.Initialize loads the moved file.
            base.Initialize();
        }

        #region Benutzerdaten

        /// <summary>
        /// Ruft die im Konfigurations-File gespeicherten aktuell gültigen Benutzer-Daten ab
        /// </summary>
        /// <returns>Das <see cref="User"/></returns>
        public User GetUser()
        {
            try
            {
                // Without a User node, an empty new User is returned. A User node missing Name or
                // Password throws and yields User.Empty instead.
                User user = new User();

                //Versuche die Anmeldung aus der config-datei zu lesen
                XmlNode configuration = ConfigurationFile.FirstChild.SelectSingleNode("User");

                //Versuche alte anmeldung zu lesen
                if (configuration == null)
                {
                    configuration = ConfigurationFile.SelectSingleNode("/User");
                }

                if (configuration != null)
                {
                    XmlNode nameNode = configuration.SelectSingleNode("./Name");
                    user.Name = nameNode.InnerText;

                    XmlNode passwordNode = configuration.SelectSingleNode("./Password");
                    user.CryptedPassword = passwordNode.InnerText;
                }

                return user;
            }
            catch
            {
            }

            return User.Empty;
        }

        /// <summary>
        /// Setzt die im Konfigurations-File gespeicherten aktuell gültigen Benutzer-Daten
        /// </summary>
        /// <param name="value">Das Benutzerdaten-Objekt</param>
        public void SetUser(User value)
        {
            try
            {
                // A null value writes nothing.
                if (value != null)
                {
                    XmlNode target = ConfigurationFile.FirstChild.SelectSingleNode("User");

                    if (target == null)
                    {
                        target = ConfigurationFile.CreateElement("User");
                        ConfigurationFile.FirstChild.AppendChild(target);
                    }

                    XmlNode name = target.SelectSingleNode("./Name");

                    if (name == null)
                    {
                        name = ConfigurationFile.CreateElement("Name");
                        target.AppendChild(name);
                    }

                    name.RemoveAll();
                    name.AppendChild(ConfigurationFile.CreateTextNode(value.Name));

                    XmlNode password = target.SelectSingleNode("./Password");

                    if (password == null)
                    {
                        password = ConfigurationFile.CreateElement("Password");
                        target.AppendChild(password);
                    }

                    password.RemoveAll();
                    // The password is stored exactly as given in CryptedPassword.
                    password.AppendChild(ConfigurationFile.CreateTextNode(value.CryptedPassword));

                    // Saved only once both Name and Password have been replaced.
                    Save();
                }
            }
            catch
            {
            }
        }

        #endregion Benutzerdaten
    }
}
