using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein TeamSpeak-2-Server über TCPQuery (Begrüßung "[TS]", Antworten "OK" oder "ERROR, ...").
    /// </summary>
    public class TeamSpeak2Server : TeamSpeakServer
    {
        /// <summary>
        /// Die Anmeldeart mit einem Konto des virtuellen Servers ("login"); jede andere meldet als
        /// SuperAdmin an ("slogin").
        /// </summary>
        private const string AccountLoginType = "Account";

        private string _NOTUSE_LoginType;

        /// <summary>
        /// Ein Server mit dem üblichen Abfrageport 51234
        /// </summary>
        public TeamSpeak2Server()
            : base(51234)
        {
        }

        /// <summary>
        /// Die Anmeldeart: "SuperAdmin" oder "Account"
        /// </summary>
        public string LoginType
        {
            get { return _NOTUSE_LoginType; }
            set { SetProperty(ref _NOTUSE_LoginType, value); }
        }

        protected override Encoding Encoding
        {
            get { return Encoding.GetEncoding(28591); }
        }

        protected override string NewLine
        {
            get { return "\r\n"; }
        }

        /// <summary>
        /// Als SuperAdmin "slogin", mit einem Konto "sel" des Ports und "login".
        /// </summary>
        public override void Login()
        {
            if (LoginType == AccountLoginType)
            {
                Select();
                Execute("login " + User + " " + Password);
            }
            else
            {
                Execute("slogin " + User + " " + Password);
            }
        }

        /// <summary>
        /// TCPQuery kennt keine Abmeldung; die Sitzung endet mit der Verbindung.
        /// </summary>
        public override void Logout()
        {
        }

        public override bool LoadPorts()
        {
            var ports = new List<int>();
            try
            {
                Connect();
                foreach (var line in Execute("sl"))
                {
                    ports.Add(int.Parse(line.Trim(), CultureInfo.InvariantCulture));
                }
            }
            finally
            {
                Disconnect();
            }

            Ports = new ReadOnlyCollection<int>(ports);
            return ports.Count > 0;
        }

        public override bool Send(string message)
        {
            try
            {
                Connect();
                Login();
                Select();
                Execute("msg " + (message ?? string.Empty).Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
                Logout();
            }
            finally
            {
                Disconnect();
            }

            return true;
        }

        protected override void ReadWelcome()
        {
            if (ReadLine() != "[TS]")
            {
                throw new TeamspeakInvalidServerException("Am Abfrageport antwortet kein TeamSpeak-2-Server.");
            }
        }

        /// <summary>
        /// Wählt den virtuellen Server mit <see cref="TeamSpeakServer.Port"/>
        /// </summary>
        private void Select()
        {
            Execute("sel " + Port.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sendet einen Befehl und liest die Datenzeilen bis "OK". Eine Antwort "ERROR, ..." wird als
        /// Ausnahme geworfen.
        /// </summary>
        private List<string> Execute(string command)
        {
            WriteLine(command);

            var lines = new List<string>();
            while (true)
            {
                var line = ReadLine();
                if (line == "OK")
                {
                    return lines;
                }

                if (!line.StartsWith("ERROR", StringComparison.Ordinal))
                {
                    lines.Add(line);
                    continue;
                }

                var message = line.Substring(5).TrimStart(',', ' ');
                var text = message.ToLowerInvariant();
                if (text.Contains("banned"))
                {
                    throw new TeamspeakBannedException(message, FirstNumber(message));
                }

                if (text.Contains("invalid login"))
                {
                    throw new TeamspeakInvalidUserException(message);
                }

                if (text.Contains("not logged in") || text.Contains("permission"))
                {
                    throw new TeamspeakInsufficientPermissionException(message);
                }

                if (text.Contains("invalid id") || text.Contains("server"))
                {
                    throw new TeamspeakInvalidServerException(message);
                }

                throw new TeamspeakException(message);
            }
        }
    }
}
