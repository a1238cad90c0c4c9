using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Benutzer des Funkspiels mit seinen Rechten. Das Passwort wird nur verschlüsselt
    /// (<see cref="CryptedPassword"/>) gespeichert und übertragen.
    /// </summary>
    public class User : EntityBase
    {
        private string _NOTUSE_Name;

        private string _NOTUSE_Password;

        private string _NOTUSE_CryptedPassword;

        private bool _NOTUSE_HaveToChangePassword;

        private DateTime _NOTUSE_LastLogin;

        private bool _NOTUSE_IsOnline;

        private bool _NOTUSE_GeberVisibility;

        private bool _NOTUSE_LeitstelleVisibility;

        private bool _NOTUSE_MelderVisibility;

        public User()
        {
            _NOTUSE_Name = string.Empty;
            _NOTUSE_CryptedPassword = string.Empty;
            Rights = new ObservableCollection<Right>();
            Rights.CollectionChanged += (sender, e) => OnChanged(nameof(Rights));
            RightsMutex = new object();
        }

        /// <summary>
        /// Ein neuer, leerer Benutzer (bei jedem Zugriff ein neues Objekt)
        /// </summary>
        public static User Empty
        {
            get { return new User(); }
        }

        /// <summary>
        /// Der Anmeldename
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set { SetProperty(ref _NOTUSE_Name, value); }
        }

        /// <summary>
        /// Das Passwort. Setzen verschlüsselt es in <see cref="CryptedPassword"/> (ein leeres bleibt
        /// leer); der Wert, den der Getter bei unbekanntem Klartext liefert (das verschlüsselte
        /// Passwort), lässt das gespeicherte Passwort beim Zurückschreiben unverändert.
        /// </summary>
        public string Password
        {
            get { return _NOTUSE_Password ?? CryptedPassword; }
            set
            {
                if (value == _NOTUSE_Password || (_NOTUSE_Password == null && value == CryptedPassword))
                {
                    return;
                }

                _NOTUSE_Password = value;
                CryptedPassword = Crypt(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Das verschlüsselte Passwort (SHA-256, hexadezimal), wie es die Anmeldung und login.config halten
        /// </summary>
        public string CryptedPassword
        {
            get { return _NOTUSE_CryptedPassword; }
            set
            {
                if (SetProperty(ref _NOTUSE_CryptedPassword, value) && _NOTUSE_Password != null && Crypt(_NOTUSE_Password) != value)
                {
                    _NOTUSE_Password = null;
                }
            }
        }

        /// <summary>
        /// Die Rechte des Benutzers; jede Änderung macht den Benutzer schmutzig
        /// </summary>
        public ObservableCollection<Right> Rights { get; private set; }

        /// <summary>
        /// Sperre für zusammengesetzte Änderungen an <see cref="Rights"/>
        /// </summary>
        public object RightsMutex { get; private set; }

        /// <summary>
        /// True, wenn der Benutzer nach der Anmeldung sein Passwort ändern muss
        /// </summary>
        public bool HaveToChangePassword
        {
            get { return _NOTUSE_HaveToChangePassword; }
            set { SetProperty(ref _NOTUSE_HaveToChangePassword, value); }
        }

        /// <summary>
        /// Zeitpunkt der letzten Anmeldung
        /// </summary>
        public DateTime LastLogin
        {
            get { return _NOTUSE_LastLogin; }
            set { SetProperty(ref _NOTUSE_LastLogin, value); }
        }

        /// <summary>
        /// True, solange der Benutzer angemeldet ist
        /// </summary>
        public bool IsOnline
        {
            get { return _NOTUSE_IsOnline; }
            set { SetProperty(ref _NOTUSE_IsOnline, value); }
        }

        /// <summary>
        /// Sichtbarkeit des Gebers (FMS) für den Benutzer
        /// </summary>
        public bool GeberVisibility
        {
            get { return _NOTUSE_GeberVisibility; }
            set { SetProperty(ref _NOTUSE_GeberVisibility, value); }
        }

        /// <summary>
        /// Sichtbarkeit der Leitstelle für den Benutzer
        /// </summary>
        public bool LeitstelleVisibility
        {
            get { return _NOTUSE_LeitstelleVisibility; }
            set { SetProperty(ref _NOTUSE_LeitstelleVisibility, value); }
        }

        /// <summary>
        /// Sichtbarkeit des Melders (DME) für den Benutzer
        /// </summary>
        public bool MelderVisibility
        {
            get { return _NOTUSE_MelderVisibility; }
            set { SetProperty(ref _NOTUSE_MelderVisibility, value); }
        }

        /// <summary>
        /// Eine einfache Kopie (Id und Name) für die Listen von Einsätzen und Schleifen
        /// </summary>
        public User Simple
        {
            get
            {
                var user = new User();
                user.Id = Id;
                user.Name = Name;
                user.IsDirty = false;
                user.ChangeState = ChangeState.Unchanged;
                return user;
            }
        }

        /// <summary>
        /// Verschlüsselt ein Passwort (SHA-256 der UTF-8-Bytes, hexadezimal klein); ein leeres bleibt leer.
        /// </summary>
        /// <param name="password">Das Passwort im Klartext</param>
        /// <returns>Das verschlüsselte Passwort</returns>
        private static string Crypt(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}
