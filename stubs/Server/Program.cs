// STAND-IN for the lift server and central unit, which are not part of this project: a small
// console program that speaks pclibCS's wire format on 127.0.0.1. It answers the hello, checks
// logins against its users file (users.csv: name;password;admin 0|1;rights), answers the licence
// counts of its config (server.config) or refuses with the reason, serves the files of its folder
// (act_version.ver, lnlogs.log, hwsetup.xml, deviceinfo.txt, camera.png, cameramessages.txt), keeps
// the database state for save and undo, keeps the HW checking state in hwsetup.xml, answers
// keep-alive pings and closes its connections when it stops. It makes no licence key and passes
// no check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using pclibCS.Protocol;

namespace LiftServerStandIn
{
    public static class Program
    {
        /// <summary>Usage: LiftServerStandIn [port, default 7008] [folder, default data beside the program]</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 7008;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var server = new LiftServer(folder);
            server.Start(port);
            Console.WriteLine("Listening on 127.0.0.1:" + server.Port + ", serving " + folder + ". Ctrl+C stops.");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }

    public class LiftServer
    {
        private readonly string _folder;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;
        private int _sessions;

        public LiftServer(string folder)
        {
            _folder = folder;
            var config = ReadConfig();
            DbDirty = config.ContainsKey("dbDirty") && config["dbDirty"] == "1";
        }

        public int Port { get; private set; }
        /// <summary>The database has unsaved changes.</summary>
        public bool DbDirty { get; set; }
        public bool DbErrors { get; set; }

        /// <summary>Listens on 127.0.0.1 at port (0: a free one, see Port).</summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                    client.Close();
                _clients.Clear();
            }
        }

        private Dictionary<string, string> ReadConfig()
        {
            string path = Path.Combine(_folder, "server.config");
            return File.Exists(path)
                ? File.ReadLines(path).Select(l => l.Split(new[] { '=' }, 2)).Where(f => f.Length == 2).ToDictionary(f => f[0].Trim(), f => f[1].Trim())
                : new Dictionary<string, string>();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    lock (_clients)
                        _clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            bool hello = false;
            string user = null;
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split('\t');
                    if (fields.Length < 2)
                        continue;
                    string[] answer;
                    if (fields[1] == "HELLO")
                    {
                        hello = true;
                        answer = new[] { "HELLO", "SERVER", DpProtocol.ProtocolVersion.ToString(CultureInfo.InvariantCulture) };
                    }
                    else if (fields[1] == "PING")
                        answer = new[] { "PONG" };
                    else if (fields[1] == "BYE")
                        break;
                    else if (!hello)
                        answer = new[] { "FAIL", "hello first" };
                    else if (fields[1] == "LOGIN")
                        answer = user != null ? new[] { "FAIL", "logged in already" } : Login(fields, ref user);
                    else if (user == null)
                        answer = new[] { "FAIL", "log in first" };
                    else
                        answer = Answer(fields);
                    writer.WriteLine(fields[0] + "\t" + string.Join("\t", answer));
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
                if (user != null)
                    Interlocked.Decrement(ref _sessions);
                lock (_clients)
                    _clients.Remove(client);
                client.Close();
            }
        }

        private string[] Login(string[] fields, ref string user)
        {
            string name = fields.Length > 2 ? fields[2] : "";
            string password = fields.Length > 3 ? fields[3] : "";
            string path = Path.Combine(_folder, "users.csv");
            var entry = File.ReadLines(path).Select(l => l.Split(';')).FirstOrDefault(f => f.Length >= 4 && f[0] == name);
            if (entry == null || entry[1] != password)
                return new[] { "FAIL", "Wrong user name or password." };
            var config = ReadConfig();
            int users = int.Parse(config["users"], CultureInfo.InvariantCulture);
            if (Interlocked.Increment(ref _sessions) > users)
            {
                Interlocked.Decrement(ref _sessions);
                return new[] { "FAIL", "license" };
            }
            user = name;
            return new[] { "OK", entry[2], entry[3], config["users"], _sessions.ToString(CultureInfo.InvariantCulture), config["intercoms"], config["intercomsUsed"] };
        }

        private string[] Answer(string[] fields)
        {
            switch (fields[1])
            {
                case "FILE":
                    string name = fields.Length > 2 ? fields[2] : "";
                    string path = Path.Combine(_folder, name);
                    if (name.Length == 0 || Path.GetFileName(name) != name || !File.Exists(path))
                        return new[] { "FAIL", "no such file" };
                    return new[] { "OK", Convert.ToBase64String(File.ReadAllBytes(path)) };
                case "DBSAVE":
                case "DBUNDO":
                    DbDirty = false;
                    DbErrors = false;
                    return DbState();
                case "DBOPEN":
                    return DbState();
                case "HWCHECK":
                    // Checking on or off; the HW setup served afterwards reports it.
                    var setup = new XmlDocument();
                    setup.Load(Path.Combine(_folder, "hwsetup.xml"));
                    setup.DocumentElement.SetAttribute("checking", fields.Length > 2 && fields[2] == "1" ? "1" : "0");
                    setup.Save(Path.Combine(_folder, "hwsetup.xml"));
                    return new[] { "OK" };
                default:
                    return new[] { "FAIL", "unknown request" };
            }
        }

        private string[] DbState()
        {
            return new[] { "DB", DbDirty ? "1" : "0", DbErrors ? "1" : "0" };
        }
    }
}
