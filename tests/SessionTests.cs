/*
 * Runs LnMain and pclibCS end to end against LiftServer, or against a hand-written silent peer.
 * Each test copies the data folder into a fresh temporary folder, so rewriting server.config
 * affects only that test. Connect turns the ConnectingCompleted event into a blocking call with a
 * 10-second limit. Dispose disconnects the client before stopping the server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AppLib;
using LiftServerStandIn;
using pclibCS;
using pclibCS.Database.Model;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using Xunit;

namespace Tests
{
    /// <summary>LnMain and pclibCS against the server stand-in, as ControlPanel sets them up.</summary>
    [Collection("Session")]
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// Upper limit in milliseconds for every wait and SpinUntil in these tests.
        /// </summary>
        private const int Wait = 10000;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "server" + Guid.NewGuid().ToString("N"));
        private LiftServer _server;
        private readonly LnMain _lnMain = new LnMain(new LnTimerFactory());

        public SessionTests()
        {
            Directory.CreateDirectory(_folder);
            // Copies the server's files: users.csv, server.config and the files it serves. Logins,
            // licence counts and the database state all come from these copies.
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(_folder, Path.GetFileName(file)));
            _lnMain.UseDatabase(new ModelMapper());
            _lnMain.DefaultHostPort = 7008;
            _lnMain.RemoteHostSupportedDescription = "SERVER";
            _lnMain.LocalClientDescription = "CONTROL_PANEL";
        }

        public void Dispose()
        {
            _lnMain.Disconnect();
            _server?.Stop();
            Directory.Delete(_folder, true);
        }

        private int StartServer()
        {
            _server = new LiftServer(_folder);
            // Port 0 lets the system pick a free port. The chosen one is read back from Port.
            _server.Start(0);
            return _server.Port;
        }

        /// <summary>
        /// Binds port 0, reads the port it got and releases it at once, so nothing is listening
        /// there when the closed-port test connects.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private Tuple<LnMain.MainState, string> Connect(int port, string user, string password, LnMain lnMain = null)
        {
            lnMain = lnMain ?? _lnMain;
            Tuple<LnMain.MainState, string> result = null;
            using (var done = new ManualResetEventSlim())
            {
                // The handler is attached before Connect so a completion that arrives quickly is
                // not missed. It is removed afterwards, so repeated calls inside SpinUntil do not
                // stack handlers.
                Action<LnMain.MainState, string> handler = (state, error) => { result = Tuple.Create(state, error); done.Set(); };
                lnMain.ConnectingCompleted += handler;
                lnMain.Connect("127.0.0.1", port, user, password);
                Assert.True(done.Wait(Wait), "ConnectingCompleted not raised");
                lnMain.ConnectingCompleted -= handler;
            }
            return result;
        }

        [Fact]
        public void LoginGivesTheUsersRightsAndTheServersVersionFile()
        {
            string busyString = null;
            _lnMain.BusyStringChanged += s => busyString = s;
            var result = Connect(StartServer(), "operator", "operator");
            Assert.Equal(SharedStrings.Resources.ConnectToServer, busyString);

            Assert.Equal(LnMain.MainState.Connected, result.Item1);
            Assert.True(_lnMain.IsConnected);
            Assert.Equal("operator", _lnMain.LoginContext.Username);
            Assert.False(_lnMain.LoginContext.IsAdmin);
            // Rights, user count and intercom count come from the operator's row in users.csv and
            // from server.config. UsersUsed is the server's session count after this login, which
            // is 1.
            Assert.Equal(new[] { "LogsAlarmCalls", "LogsCheckingCalls", "SurveillanceGlobalMap" }, _lnMain.LoginContext.Rights);
            Assert.Equal(5, _lnMain.LoginContext.Users);
            Assert.Equal(1, _lnMain.LoginContext.UsersUsed);
            Assert.Equal(100, _lnMain.LoginContext.Intercoms);
            Assert.Equal("127.0.0.1:" + _server.Port, _lnMain.FormatHostString());

            string tmp = Path.GetTempFileName();
            TransactionCollBase received = null;
            using (var done = new ManualResetEventSlim())
            {
                var seq = new Sequence(true, t => { received = t; done.Set(); }, null, null, null);
                seq.Add(new RecvFile("act_version.ver", tmp));
                seq.Start();
                Assert.True(done.Wait(Wait));
            }
            Assert.True(received.Success);
            // act_version.ver comes from the copied data folder, and its first line must equal
            // Version5.
            Assert.Equal(L8Version.L8Version.Version5, File.ReadAllLines(tmp)[0]);
            File.Delete(tmp);
        }

        [Fact]
        public void MissingFileFailsTheSequence()
        {
            Connect(StartServer(), "admin", "admin");
            TransactionCollBase received = null;
            using (var done = new ManualResetEventSlim())
            {
                var seq = new Sequence(true, t => { received = t; done.Set(); }, null, null, null);
                // The server refuses names it does not have with "no such file". The test also
                // checks that a failed transfer leaves no destination file.
                seq.Add(new RecvFile("no_such.file", Path.Combine(_folder, "received")));
                seq.Start();
                Assert.True(done.Wait(Wait));
            }
            Assert.False(received.Success);
            Assert.False(File.Exists(Path.Combine(_folder, "received")));
        }

        [Fact]
        public void WrongPasswordIsRefusedWithTheServersReason()
        {
            var result = Connect(StartServer(), "admin", "wrong");
            Assert.Equal(LnMain.MainState.NotAutenticated, result.Item1);
            // The server's own refusal text comes back unchanged as the error.
            Assert.Equal("Wrong user name or password.", result.Item2);
            Assert.False(_lnMain.IsConnected);
        }

        [Fact]
        public void PeerThatIsNotTheServerIsRefusedAsWrongHost()
        {
            _lnMain.RemoteHostSupportedDescription = "CENTRAL_UNIT";
            var result = Connect(StartServer(), "admin", "admin");
            Assert.Equal(LnMain.MainState.NotAutenticated, result.Item1);
            // The server still answers HELLO with "SERVER", so expecting CENTRAL_UNIT yields the
            // host error before any login.
            Assert.Equal(SharedStrings.Resources.AuthorizationHostError, result.Item2);
        }

        [Fact]
        public void ClosedPortGivesNotConnected()
        {
            var result = Connect(FreePort(), "admin", "admin");
            Assert.Equal(LnMain.MainState.NotConnected, result.Item1);
            Assert.False(_lnMain.ConnectionWasInterrupted);
            Assert.False(_lnMain.IsConnecting);
        }

        [Fact]
        public void StoppedServerIsAHostDisconnectAndLogoutIsAUserDisconnect()
        {
            int hostDisconnects = 0, userDisconnects = 0;
            _lnMain.DisconnectedByHost += () => hostDisconnects++;
            _lnMain.DisconnectedByUser += () => userDisconnects++;

            // The licence allows one user: a second login is refused until the first one logs out.
            string config = Path.Combine(_folder, "server.config");
            // Rewritten before StartServer. The server reads server.config again at each login, so
            // users=1 allows one session.
            File.WriteAllText(config, File.ReadAllText(config).Replace("users=5", "users=1"));
            var second = new LnMain(new LnTimerFactory()) { RemoteHostSupportedDescription = "SERVER", LocalClientDescription = "CONTROL_PANEL" };
            Connect(StartServer(), "admin", "admin");
            // Two sessions would exceed users=1, so the server refuses with "license", which
            // reaches the client as the error text.
            Assert.Equal(Tuple.Create(LnMain.MainState.NotAutenticated, "license"), Connect(_server.Port, "operator", "operator", second));
            _lnMain.Disconnect();
            Assert.Equal(1, userDisconnects);
            Assert.False(_lnMain.IsConnected);
            Assert.Null(_lnMain.LoginContext.Username);
            // Retried because the server frees the first session only when its thread sees that
            // connection close, which can lag behind Disconnect.
            Assert.True(SpinWait.SpinUntil(() => Connect(_server.Port, "operator", "operator", second).Item1 == LnMain.MainState.Connected, Wait));
            second.Disconnect();

            // Retried for the same reason: the operator's session is released asynchronously after
            // second.Disconnect.
            Assert.True(SpinWait.SpinUntil(() => Connect(_server.Port, "admin", "admin").Item1 == LnMain.MainState.Connected, Wait));
            // Stop closes every client socket. This must count as one host disconnect and leave
            // the user-disconnect count at 1.
            _server.Stop();
            SpinWait.SpinUntil(() => hostDisconnects > 0, Wait);
            Assert.Equal(1, hostDisconnects);
            Assert.Equal(1, userDisconnects);
            Assert.False(_lnMain.IsConnected);
        }

        [Fact]
        public void SilentPeerIsDroppedByTheKeepAlive()
        {
            // A peer that logs the user in and then answers nothing, not even a ping.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var peer = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    // Echoes the request's first field, which is its sequence number, then answers
                    // HELLO as the server would.
                    writer.WriteLine(reader.ReadLine().Split('\t')[0] + "\tHELLO\tSERVER\t" + DpProtocol.ProtocolVersion);
                    // A login answer in the server's order: admin 1, empty rights, users 1, used
                    // 1, intercoms 1, intercoms used 1.
                    writer.WriteLine(reader.ReadLine().Split('\t')[0] + "\tOK\t1\t\t1\t1\t1\t1");
                    while (reader.ReadLine() != null) { }
                }
            }) { IsBackground = true };
            peer.Start();
            bool dropped = false;
            _lnMain.DisconnectedByHost += () => dropped = true;
            // Pings every 50 ms and gives up after 300 ms without an answer, so the drop should
            // come well within Wait.
            _lnMain.SetKeepAliveSendingPeriod(50);
            _lnMain.SetKeepAliveTimeout(300);

            Assert.Equal(LnMain.MainState.Connected, Connect(((IPEndPoint)listener.LocalEndpoint).Port, "admin", "admin").Item1);
            Assert.True(SpinWait.SpinUntil(() => dropped, Wait));
            listener.Stop();
        }

        [Fact]
        public void SaveAndUndoReachTheServersDatabase()
        {
            string config = Path.Combine(_folder, "server.config");
            // The server reads dbDirty in its constructor, so it starts with unsaved changes.
            File.WriteAllText(config, File.ReadAllText(config).Replace("dbDirty=0", "dbDirty=1"));
            Connect(StartServer(), "admin", "admin");
            // The client does not know the flag straight after login. It is expected to learn it
            // only after DbVersionMatched is signalled below.
            Assert.False(_lnMain.DbIsDirty());
            int stateReports = 0;
            _lnMain.DbStateChanged += () => stateReports++;

            DpProtocol.GetInstance().DbVersionMatched();
            Assert.True(SpinWait.SpinUntil(() => _lnMain.DbIsDirty() && stateReports > 0, Wait));
            Assert.True(_lnMain.DbCanSave());
            Assert.True(_lnMain.DbCanUndoAll());

            bool? saved = null;
            // The server's DBSAVE clears both the dirty and the error flags and answers with the
            // new state, so the client and the server must both read clean.
            _lnMain.DbSave(ok => saved = ok);
            Assert.True(SpinWait.SpinUntil(() => saved.HasValue, Wait));
            Assert.True(saved);
            Assert.False(_lnMain.DbIsDirty());
            Assert.False(_server.DbDirty);

            // Marked dirty directly on the server, so seeing it cleared afterwards proves that the
            // undo reached the server.
            _server.DbDirty = true;
            bool undone = false;
            _lnMain.DbUndoAll(() => undone = true);
            Assert.True(SpinWait.SpinUntil(() => undone, Wait));
            Assert.False(_server.DbDirty);
        }
    }
}
