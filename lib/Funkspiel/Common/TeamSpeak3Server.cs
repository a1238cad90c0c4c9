/*
 * Talks to a TeamSpeak 3 server through its ServerQuery text interface, using the connection,
 * ReadLine and WriteLine of the base class. LoadPorts and Send each open their own connection, log
 * in, run their commands through Execute, log out and disconnect in a finally block, so Connect
 * always comes before Login. Execute sends one command and gathers the data lines up to the
 * closing "error ..." line, which it turns into a return or a typed exception. Escape masks
 * outgoing values, and Parse with Unescape reads key=value answers back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein TeamSpeak-3-Server über ServerQuery (Begrüßung "TS3", Antworten enden mit
    /// "error id=0 msg=ok", Werte mit \s usw. maskiert).
    /// </summary>
    public class TeamSpeak3Server : TeamSpeakServer
    {
        private string _NOTUSE_ServerAlias;

        /// <summary>
        /// Ein Server mit dem üblichen Abfrageport 10011
        /// </summary>
        public TeamSpeak3Server()
            : base(10011)
        {
        }

        /// <summary>
        /// Der Name, unter dem die Nachrichten im TeamSpeak erscheinen (leer: der Anmeldename)
        /// </summary>
        public string ServerAlias
        {
            get { return _NOTUSE_ServerAlias; }
            set { SetProperty(ref _NOTUSE_ServerAlias, value); }
        }

        protected override Encoding Encoding
        {
            // Passing false leaves out the byte order mark, so the StreamWriter sends no preamble
            // bytes ahead of the first command.
            get { return new UTF8Encoding(false); }
        }

        protected override string NewLine
        {
            get { return "\n"; }
        }

        public override void Login()
        {
            // Both values are masked, so a password such as "a b" goes out as "a\sb" and stays one
            // argument.
            Execute("login client_login_name=" + Escape(User) + " client_login_password=" + Escape(Password));
        }

        public override void Logout()
        {
            Execute("logout");
        }

        public override bool LoadPorts()
        {
            var ports = new List<int>();
            try
            {
                Connect();
                Login();
                // One answer line may hold several servers separated by '|'; each piece is parsed
                // on its own, and pieces without virtualserver_port are skipped.
                foreach (var line in Execute("serverlist"))
                {
                    foreach (var server in line.Split('|'))
                    {
                        string port;
                        if (Parse(server).TryGetValue("virtualserver_port", out port))
                        {
                            ports.Add(int.Parse(port, CultureInfo.InvariantCulture));
                        }
                    }
                }

                // Logout sits inside the try, so it is skipped when a command throws, while
                // Disconnect below still runs and sends "quit".
                Logout();
            }
            finally
            {
                Disconnect();
            }

            // Ports is only replaced when every step above succeeded; after an exception the
            // earlier list stays.
            Ports = new ReadOnlyCollection<int>(ports);
            return ports.Count > 0;
        }

        public override bool Send(string message)
        {
            try
            {
                Connect();
                Login();
                // Selects the virtual server by Port first, so the virtualserver_id that whoami
                // reports below belongs to that server.
                Execute("use port=" + Port.ToString(CultureInfo.InvariantCulture));
                // With an empty or null alias the nickname is left unchanged.
                if (!string.IsNullOrEmpty(ServerAlias))
                {
                    Execute("clientupdate client_nickname=" + Escape(ServerAlias));
                }

                // Reads the first data line of whoami; without virtualserver_id the indexer throws
                // KeyNotFoundException, and an empty answer throws ArgumentOutOfRangeException.
                var serverId = Parse(Execute("whoami")[0])["virtualserver_id"];
                // The message is masked, so line breaks travel as \n and spaces as \s inside the
                // single msg argument.
                Execute("sendtextmessage targetmode=3 target=" + serverId + " msg=" + Escape(message));
                Logout();
            }
            finally
            {
                Disconnect();
            }

            // Failures leave the method as exceptions, so it only ever returns true.
            return true;
        }

        protected override void ReadWelcome()
        {
            // ReadLine skips empty lines, so the first non-empty line must be exactly "TS3"; the
            // following welcome line is then read and dropped so it is not taken for the answer to
            // the first command.
            if (ReadLine() != "TS3")
            {
                throw new TeamspeakInvalidServerException("Am Abfrageport antwortet kein TeamSpeak-3-Server.");
            }

            // Der Begrüßungstext
            ReadLine();
        }

        /// <summary>
        /// Sendet einen Befehl und liest die Datenzeilen bis zur Zeile "error ...". Eine Fehlerantwort
        /// (id ungleich 0) wird als Ausnahme geworfen.
        /// </summary>
        private List<string> Execute(string command)
        {
            WriteLine(command);

            var lines = new List<string>();
            while (true)
            {
                var line = ReadLine();
                // Every line not starting with "error " (space included, compared ordinally)
                // counts as data.
                if (!line.StartsWith("error ", System.StringComparison.Ordinal))
                {
                    lines.Add(line);
                    continue;
                }

                // Drops "error " and parses the rest: "error id=0 msg=ok" gives id "0" and msg
                // "ok", so the collected lines are returned.
                var error = Parse(line.Substring(6));
                // A status line without an id is treated as success.
                var id = error.ContainsKey("id") ? int.Parse(error["id"], CultureInfo.InvariantCulture) : 0;
                if (id == 0)
                {
                    return lines;
                }

                string message;
                string extraMessage;
                // A missing msg or extra_msg leaves its variable null, and that null is passed
                // into the exception.
                error.TryGetValue("msg", out message);
                error.TryGetValue("extra_msg", out extraMessage);

                // Known ids map to specific exception types; any other nonzero id becomes a plain
                // TeamspeakException.
                switch (id)
                {
                    case 520:
                        throw new TeamspeakInvalidUserException(message);
                    case 3329:
                    case 3331:
                        // FirstNumber takes the first run of digits in extra_msg, or 0 when there
                        // is none or extra_msg is missing.
                        throw new TeamspeakBannedException(message, FirstNumber(extraMessage));
                    case 2568:
                        throw new TeamspeakInsufficientPermissionException(message);
                    case 1024:
                    case 1033:
                        throw new TeamspeakInvalidServerException(message);
                    default:
                        throw new TeamspeakException(message);
                }
            }
        }

        /// <summary>
        /// Zerlegt "a=1 b=x\sy" in Schlüssel und unmaskierte Werte
        /// </summary>
        internal static Dictionary<string, string> Parse(string text)
        {
            var values = new Dictionary<string, string>();
            // Two spaces in a row give an empty part, stored under the empty key; a repeated key
            // keeps its last value.
            foreach (var part in text.Split(' '))
            {
                // Splits at the first '=', so "msg=a=b" gives key msg with value "a=b"; a part
                // without '=' becomes a key with an empty value.
                var index = part.IndexOf('=');
                if (index < 0)
                {
                    values[part] = string.Empty;
                }
                else
                {
                    values[part.Substring(0, index)] = Unescape(part.Substring(index + 1));
                }
            }

            return values;
        }

        /// <summary>
        /// Maskiert einen Wert nach ServerQuery-Art
        /// </summary>
        private static string Escape(string value)
        {
            var builder = new StringBuilder();
            // Null is treated as empty; "Alarm 1/2" becomes "Alarm\s1\/2".
            foreach (var c in value ?? string.Empty)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '/': builder.Append("\\/"); break;
                    case ' ': builder.Append("\\s"); break;
                    case '|': builder.Append("\\p"); break;
                    case '\a': builder.Append("\\a"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\v': builder.Append("\\v"); break;
                    default: builder.Append(c); break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Hebt die Maskierung eines Wertes auf
        /// </summary>
        private static string Unescape(string value)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                // A backslash at the very end of the value is kept as it is.
                if (value[i] != '\\' || i + 1 == value.Length)
                {
                    builder.Append(value[i]);
                    continue;
                }

                i++;
                switch (value[i])
                {
                    case 's': builder.Append(' '); break;
                    case 'p': builder.Append('|'); break;
                    case 'a': builder.Append('\a'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'v': builder.Append('\v'); break;
                    // Unknown escapes keep the escaped character, which turns "\\" back into one
                    // backslash and "\/" into '/', so Unescape undoes Escape for every input.
                    default: builder.Append(value[i]); break;
                }
            }

            return builder.ToString();
        }
    }
}
