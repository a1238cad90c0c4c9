// Stand-in for the query interface of a TeamSpeak server: TeamSpeak 2 TCPQuery or TeamSpeak 3 ServerQuery.
// A small TCP server on a loopback address given by the caller (the wizard refuses 127.0.0.1 and localhost,
// so use 127.0.0.2) with one account, a list of virtual server ports and the error lines for a wrong login.
// It answers only the commands the TeamSpeak clients of QUAREFEN.Funkspiel.Common send and records the
// text messages it receives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Die Abfrageschnittstelle eines TeamSpeak-Servers im Prozess (eine Instanz je Protokoll und Port).
    /// </summary>
    public class TeamSpeakQueryServer : IDisposable
    {
        /// <summary>
        /// Das Protokoll der Abfrageschnittstelle
        /// </summary>
        public enum Protocol
        {
            TeamSpeak2,
            TeamSpeak3,
        }

        private readonly object sync = new object();

        private readonly Protocol protocol;

        private readonly IPAddress address;

        private readonly string user;

        private readonly string password;

        private readonly List<int> ports;

        private readonly List<string> messages = new List<string>();

        private readonly List<TcpClient> clients = new List<TcpClient>();

        private TcpListener listener;

        private Thread acceptThread;

        /// <param name="protocol">Das Protokoll</param>
        /// <param name="address">Die Loopback-Adresse, z. B. "127.0.0.2"</param>
        /// <param name="queryPort">Der Abfrageport; 0 wählt einen freien (siehe <see cref="QueryPort"/>)</param>
        /// <param name="user">Der Name des einen Kontos</param>
        /// <param name="password">Das Passwort des Kontos</param>
        /// <param name="ports">Die Ports der virtuellen Server</param>
        public TeamSpeakQueryServer(Protocol protocol, string address, int queryPort, string user, string password, IEnumerable<int> ports)
        {
            this.protocol = protocol;
            this.address = IPAddress.Parse(address);
            this.user = user;
            this.password = password;
            this.ports = new List<int>(ports);
            QueryPort = queryPort;
        }

        /// <summary>
        /// Der Abfrageport, nach <see cref="Start"/> der tatsächlich belegte
        /// </summary>
        public int QueryPort { get; private set; }

        /// <summary>
        /// Die empfangenen Textnachrichten in ihrer Reihenfolge (eine Kopie)
        /// </summary>
        public IList<string> Messages
        {
            get
            {
                lock (sync)
                {
                    return new List<string>(messages);
                }
            }
        }

        /// <summary>
        /// Beginnt, Verbindungen anzunehmen
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(address, QueryPort);
            listener.Start();
            QueryPort = ((IPEndPoint)listener.LocalEndpoint).Port;

            acceptThread = new Thread(Accept);
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        /// <summary>
        /// Nimmt keine Verbindungen mehr an und trennt die bestehenden
        /// </summary>
        public void Stop()
        {
            if (listener == null)
            {
                return;
            }

            lock (sync)
            {
                listener.Stop();
                listener = null;
                foreach (var client in clients)
                {
                    client.Close();
                }

                clients.Clear();
            }

            acceptThread.Join();
            acceptThread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Accept()
        {
            var currentListener = listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = currentListener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    // Stop came between two accepts: the listener no longer listens
                    return;
                }

                lock (sync)
                {
                    if (listener == null)
                    {
                        client.Close();
                        return;
                    }

                    clients.Add(client);
                }

                var thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var isTeamSpeak3 = protocol == Protocol.TeamSpeak3;
            var encoding = isTeamSpeak3 ? (Encoding)new UTF8Encoding(false) : Encoding.GetEncoding(28591);
            var session = new Session();

            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, encoding);
                var writer = new StreamWriter(stream, encoding);
                writer.NewLine = isTeamSpeak3 ? "\n\r" : "\r\n";
                writer.AutoFlush = true;

                if (isTeamSpeak3)
                {
                    writer.WriteLine("TS3");
                    // This stub stops the welcome after its first sentence; TeamSpeak 3 continues
                    // the line with a hint on the help command.
                    writer.WriteLine("Welcome to the TeamSpeak 3 ServerQuery interface.");
                }
                else
                {
                    writer.WriteLine("[TS]");
                }

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }

                    if (line == "quit")
                    {
                        break;
                    }

                    foreach (var answer in isTeamSpeak3 ? AnswerTeamSpeak3(line, session) : AnswerTeamSpeak2(line, session))
                    {
                        writer.WriteLine(answer);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                client.Close();
                lock (sync)
                {
                    clients.Remove(client);
                }
            }
        }

        private List<string> AnswerTeamSpeak2(string line, Session session)
        {
            var answers = new List<string>();
            var index = line.IndexOf(' ');
            var command = index < 0 ? line : line.Substring(0, index);
            var argument = index < 0 ? string.Empty : line.Substring(index + 1);
            var arguments = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            switch (command)
            {
                case "sl":
                    foreach (var port in ports)
                    {
                        answers.Add(port.ToString(CultureInfo.InvariantCulture));
                    }

                    answers.Add("OK");
                    break;

                case "sel":
                    int selected;
                    if (arguments.Length == 1 && int.TryParse(arguments[0], out selected) && ports.Contains(selected))
                    {
                        session.Port = selected;
                        answers.Add("OK");
                    }
                    else
                    {
                        answers.Add("ERROR, invalid id");
                    }

                    break;

                case "slogin":
                case "login":
                    if (command == "login" && session.Port == 0)
                    {
                        answers.Add("ERROR, no server selected");
                    }
                    else if (arguments.Length == 2 && arguments[0] == user && arguments[1] == password)
                    {
                        session.IsLoggedIn = true;
                        answers.Add("OK");
                    }
                    else
                    {
                        answers.Add("ERROR, invalid login");
                    }

                    break;

                case "msg":
                    if (!session.IsLoggedIn)
                    {
                        answers.Add("ERROR, not logged in");
                    }
                    else if (session.Port == 0)
                    {
                        answers.Add("ERROR, no server selected");
                    }
                    else
                    {
                        Record(argument);
                        answers.Add("OK");
                    }

                    break;

                default:
                    answers.Add("ERROR, invalid command");
                    break;
            }

            return answers;
        }

        private List<string> AnswerTeamSpeak3(string line, Session session)
        {
            const string Ok = "error id=0 msg=ok";
            const string InsufficientPermissions = "error id=2568 msg=insufficient\\sclient\\spermissions";
            const string InvalidServer = "error id=1024 msg=invalid\\sserverID";

            var answers = new List<string>();
            var index = line.IndexOf(' ');
            var command = index < 0 ? line : line.Substring(0, index);
            var parameters = QUAREFEN.Funkspiel.Common.TeamSpeak3Server.Parse(index < 0 ? string.Empty : line.Substring(index + 1));

            switch (command)
            {
                case "login":
                    string name;
                    string secret;
                    // This stub reads the login only from the named parameters; TeamSpeak 3 also
                    // takes the name and password as two plain arguments.
                    parameters.TryGetValue("client_login_name", out name);
                    parameters.TryGetValue("client_login_password", out secret);
                    if (name == user && secret == password)
                    {
                        session.IsLoggedIn = true;
                        answers.Add(Ok);
                    }
                    else
                    {
                        answers.Add("error id=520 msg=invalid\\sloginname\\sor\\spassword");
                    }

                    break;

                case "logout":
                    session.IsLoggedIn = false;
                    session.Port = 0;
                    answers.Add(Ok);
                    break;

                case "serverlist":
                    if (!session.IsLoggedIn)
                    {
                        answers.Add(InsufficientPermissions);
                        break;
                    }

                    var servers = new List<string>();
                    for (var i = 0; i < ports.Count; i++)
                    {
                        // Each entry here carries only the id, port and status, and each id is a
                        // position in the port list counted from 1; TeamSpeak 3 lists more fields,
                        // such as the name and client counts, and uses its own server ids.
                        servers.Add(string.Format(CultureInfo.InvariantCulture, "virtualserver_id={0} virtualserver_port={1} virtualserver_status=online", i + 1, ports[i]));
                    }

                    if (servers.Count > 0)
                    {
                        answers.Add(string.Join("|", servers));
                    }

                    answers.Add(Ok);
                    break;

                case "use":
                    string portText;
                    int port;
                    if (!session.IsLoggedIn)
                    {
                        answers.Add(InsufficientPermissions);
                    }
                    else if (parameters.TryGetValue("port", out portText) && int.TryParse(portText, out port) && ports.Contains(port))
                    {
                        session.Port = port;
                        answers.Add(Ok);
                    }
                    else
                    {
                        answers.Add(InvalidServer);
                    }

                    break;

                case "whoami":
                    answers.Add(string.Format(CultureInfo.InvariantCulture, "virtualserver_status={0} virtualserver_id={1} virtualserver_port={2}", session.Port == 0 ? "unknown" : "online", ports.IndexOf(session.Port) + 1, session.Port));
                    answers.Add(Ok);
                    break;

                case "clientupdate":
                // In this stub clientupdate changes nothing, and sendtextmessage ignores
                // targetmode and target and records only msg; TeamSpeak 3 requires the target
                // fields and delivers the message to that target.
                case "sendtextmessage":
                    if (!session.IsLoggedIn)
                    {
                        answers.Add(InsufficientPermissions);
                    }
                    else if (session.Port == 0)
                    {
                        answers.Add(InvalidServer);
                    }
                    else
                    {
                        string message;
                        if (command == "sendtextmessage" && parameters.TryGetValue("msg", out message))
                        {
                            Record(message);
                        }

                        answers.Add(Ok);
                    }

                    break;

                default:
                    answers.Add("error id=256 msg=command\\snot\\sfound");
                    break;
            }

            return answers;
        }

        private void Record(string message)
        {
            lock (sync)
            {
                messages.Add(message);
            }
        }


        /// <summary>
        /// Der Zustand einer Verbindung
        /// </summary>
        private class Session
        {
            public bool IsLoggedIn { get; set; }

            /// <summary>
            /// Der gewählte virtuelle Server, 0 für keinen
            /// </summary>
            public int Port { get; set; }
        }
    }
}
