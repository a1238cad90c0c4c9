using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein TeamSpeak-Server, angesprochen über seine Abfrageschnittstelle (TCP, eine Textzeile je
    /// Befehl). Eine abgelehnte Verbindung meldet sich als <see cref="SocketException"/>, die
    /// Fehlerantworten des Servers als <see cref="TeamspeakException"/>.
    /// </summary>
    public abstract class TeamSpeakServer : INotifyPropertyChanged
    {
        /// <summary>
        /// Wartezeit für Senden und Empfangen in Millisekunden
        /// </summary>
        private const int Timeout = 10000;

        private string _NOTUSE_Server;

        private string _NOTUSE_User;

        private string _NOTUSE_Password;

        private int _NOTUSE_Port;

        private int _NOTUSE_QueryPort;

        private bool _NOTUSE_IsActive;

        private ReadOnlyCollection<int> _NOTUSE_Ports;

        private TcpClient client;

        private StreamReader reader;

        private StreamWriter writer;

        /// <param name="queryPort">Der übliche Abfrageport der Version</param>
        protected TeamSpeakServer(int queryPort)
        {
            _NOTUSE_QueryPort = queryPort;
            _NOTUSE_Ports = new ReadOnlyCollection<int>(new List<int>());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Der Name oder die Adresse des Servers
        /// </summary>
        public string Server
        {
            get { return _NOTUSE_Server; }
            set { SetProperty(ref _NOTUSE_Server, value); }
        }

        /// <summary>
        /// Der Benutzer der Abfrageschnittstelle
        /// </summary>
        public string User
        {
            get { return _NOTUSE_User; }
            set { SetProperty(ref _NOTUSE_User, value); }
        }

        /// <summary>
        /// Das Passwort des Benutzers
        /// </summary>
        public string Password
        {
            get { return _NOTUSE_Password; }
            set { SetProperty(ref _NOTUSE_Password, value); }
        }

        /// <summary>
        /// Der Port des virtuellen Servers, an den Nachrichten gehen
        /// </summary>
        public int Port
        {
            get { return _NOTUSE_Port; }
            set { SetProperty(ref _NOTUSE_Port, value); }
        }

        /// <summary>
        /// Der Port der Abfrageschnittstelle
        /// </summary>
        public int QueryPort
        {
            get { return _NOTUSE_QueryPort; }
            set { SetProperty(ref _NOTUSE_QueryPort, value); }
        }

        /// <summary>
        /// True, wenn Statusmeldungen an diesen Server gehen
        /// </summary>
        public bool IsActive
        {
            get { return _NOTUSE_IsActive; }
            set { SetProperty(ref _NOTUSE_IsActive, value); }
        }

        /// <summary>
        /// Die Ports der virtuellen Server, wie <see cref="LoadPorts"/> sie geladen hat
        /// </summary>
        public ReadOnlyCollection<int> Ports
        {
            get { return _NOTUSE_Ports; }
            protected set { SetProperty(ref _NOTUSE_Ports, value); }
        }

        /// <summary>
        /// Die Zeichenkodierung der Abfrageschnittstelle
        /// </summary>
        protected abstract Encoding Encoding { get; }

        /// <summary>
        /// Das Zeilenende der Befehle
        /// </summary>
        protected abstract string NewLine { get; }

        /// <summary>
        /// Verbindet mit der Abfrageschnittstelle (<see cref="Server"/>, <see cref="QueryPort"/>) und liest die Begrüßung.
        /// </summary>
        public void Connect()
        {
            Disconnect();

            client = new TcpClient();
            client.ReceiveTimeout = Timeout;
            client.SendTimeout = Timeout;
            client.Connect(Server, QueryPort);

            var stream = client.GetStream();
            reader = new StreamReader(stream, Encoding);
            writer = new StreamWriter(stream, Encoding);
            writer.NewLine = NewLine;
            writer.AutoFlush = true;

            ReadWelcome();
        }

        /// <summary>
        /// Beendet die Sitzung ("quit") und trennt die Verbindung; ohne Verbindung geschieht nichts.
        /// </summary>
        public void Disconnect()
        {
            if (client == null)
            {
                return;
            }

            try
            {
                if (writer != null)
                {
                    writer.WriteLine("quit");
                }
            }
            catch (IOException)
            {
            }

            client.Close();
            client = null;
            reader = null;
            writer = null;
        }

        /// <summary>
        /// Meldet den <see cref="User"/> an der bestehenden Verbindung an.
        /// </summary>
        public abstract void Login();

        /// <summary>
        /// Meldet den Benutzer an der bestehenden Verbindung ab.
        /// </summary>
        public abstract void Logout();

        /// <summary>
        /// Lädt die Ports der virtuellen Server in <see cref="Ports"/> (mit eigener Verbindung).
        /// </summary>
        /// <returns>True, wenn der Server Ports genannt hat</returns>
        public abstract bool LoadPorts();

        /// <summary>
        /// Sendet eine Textnachricht an alle auf dem Server mit <see cref="Port"/> (mit eigener
        /// Verbindung und Anmeldung).
        /// </summary>
        /// <param name="message">Die Nachricht</param>
        /// <returns>True, wenn die Nachricht gesendet wurde</returns>
        public abstract bool Send(string message);

        /// <summary>
        /// Liest die Begrüßung des Servers und prüft, ob es ein Server dieser Version ist.
        /// </summary>
        protected abstract void ReadWelcome();

        /// <summary>
        /// Liest die nächste nicht leere Zeile
        /// </summary>
        protected string ReadLine()
        {
            string line;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                {
                    throw new IOException("Der TeamSpeak-Server hat die Verbindung getrennt.");
                }
            }
            while (line.Length == 0);

            return line;
        }

        /// <summary>
        /// Schreibt eine Befehlszeile
        /// </summary>
        protected void WriteLine(string line)
        {
            writer.WriteLine(line);
        }

        /// <summary>
        /// Die erste Zahl in einem Text, 0 ohne Zahl (etwa die Sekunden einer Sperre)
        /// </summary>
        protected static int FirstNumber(string text)
        {
            var digits = new StringBuilder();
            foreach (var c in text ?? string.Empty)
            {
                if (char.IsDigit(c))
                {
                    digits.Append(c);
                }
                else if (digits.Length > 0)
                {
                    break;
                }
            }

            return digits.Length == 0 ? 0 : int.Parse(digits.ToString());
        }

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
