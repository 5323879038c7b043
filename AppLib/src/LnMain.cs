using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using pclibCS;
using pclibCS.Database.Model;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace AppLib
{
    /// <summary>
    /// What the server answered to a login: the user, the user's rights and the licence counts.
    /// </summary>
    public class LoginContext
    {
        public string Username { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>Names of the rights the user holds.</summary>
        public HashSet<string> Rights { get; set; } = new HashSet<string>();
        public int Users { get; set; }
        public int UsersUsed { get; set; }
        public int Intercoms { get; set; }
        public int IntercomsUsed { get; set; }
    }

    /// <summary>
    /// The session with the lift server: connects, says hello, logs in, keeps the connection alive
    /// and reaches the server's database. Its events are raised on the synchronization context of
    /// the thread that called Connect (the UI thread of a program).
    /// </summary>
    public class LnMain
    {
        public enum MainState
        {
            NotConnected,
            NotAutenticated,
            Connected,
            WrongProtocolVersion
        }

        private const int ConnectTimeout = 5000;
        private const int RequestTimeout = 10000;

        private readonly ILnTimerFactory _timerFactory;
        private SynchronizationContext _context;
        private DpProtocol _protocol;
        private ILnTimer _keepAliveTimer;
        private int _keepAliveSendingPeriod = 10000;
        private int _keepAliveTimeout = 60000;

        public LnMain(ILnTimerFactory timerFactory)
        {
            _timerFactory = timerFactory ?? new LnTimerFactory();
        }

        public event Action<MainState, string> ConnectingCompleted;
        public event Action ConnectingStarted;
        public event Action DisconnectedByHost;
        public event Action DisconnectedByUser;
        public event Action<bool> IsBusyChanged;
        public event Action<string> BusyStringChanged;
        public event Action<bool> DbHasErrorsChanged;
        /// <summary>The server reported the state of its database (unsaved changes, errors).</summary>
        public event Action DbStateChanged;

        public int DefaultHostPort { get; set; }
        /// <summary>What the peer must call itself in its hello.</summary>
        public string RemoteHostSupportedDescription { get; set; }
        /// <summary>What this program calls itself in its hello.</summary>
        public string LocalClientDescription { get; set; }

        public string Host { get; private set; }
        public int Port { get; private set; }
        public LoginContext LoginContext { get; private set; } = new LoginContext();
        public ModelMapper Mapper { get; private set; }

        public bool IsConnected { get; private set; }
        public bool IsConnecting { get; private set; }
        public bool ConnectionWasInterrupted { get; private set; }
        public bool ForcedLogout { get; set; }

        public void UseDatabase(ModelMapper mapper)
        {
            Mapper = mapper;
            mapper.HasErrorsChanged += errors => Raise(() => DbHasErrorsChanged?.Invoke(errors));
            mapper.StateChanged += () => Raise(() => DbStateChanged?.Invoke());
        }

        public void SetKeepAliveSendingPeriod(int milliseconds)
        {
            _keepAliveSendingPeriod = milliseconds;
        }

        public void SetKeepAliveTimeout(int milliseconds)
        {
            _keepAliveTimeout = milliseconds;
        }

        public string FormatHostString()
        {
            return Host + ":" + Port;
        }

        /// <summary>
        /// Starts connecting and logging in; ConnectingCompleted tells the result.
        /// </summary>
        public void Connect(string host, int port, string username, string password)
        {
            if (IsConnected || IsConnecting)
                return;
            _context = SynchronizationContext.Current;
            Host = host;
            Port = port;
            IsConnecting = true;
            ConnectionWasInterrupted = false;
            ConnectingStarted?.Invoke();
            BusyStringChanged?.Invoke(SharedStrings.Resources.ConnectToServer);
            IsBusyChanged?.Invoke(true);
            var culture = Thread.CurrentThread.CurrentUICulture;
            Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                string error = null;
                var state = Login(host, port, username, password, ref error);
                Raise(() =>
                {
                    // The timer is made here, so that it ticks on the caller's thread.
                    if (state == MainState.Connected && IsConnected)
                    {
                        _keepAliveTimer = _timerFactory.CreateTimer(_keepAliveSendingPeriod, KeepAlive);
                        _keepAliveTimer.Start();
                    }
                    IsConnecting = false;
                    IsBusyChanged?.Invoke(false);
                    ConnectingCompleted?.Invoke(state, error);
                });
            });
        }

        /// <summary>Stops a connecting attempt; it ends as NotConnected.</summary>
        public void InterruptConnecting()
        {
            if (!IsConnecting)
                return;
            ConnectionWasInterrupted = true;
            _protocol?.Close();
        }

        private MainState Login(string host, int port, string username, string password, ref string error)
        {
            DpProtocol protocol;
            try
            {
                protocol = DpProtocol.Connect(host, port, ConnectTimeout);
            }
            catch (Exception)
            {
                return MainState.NotConnected;
            }
            _protocol = protocol;
            if (ConnectionWasInterrupted)
                protocol.Close();

            var hello = protocol.Request(RequestTimeout, "HELLO", LocalClientDescription, DpProtocol.ProtocolVersion.ToString(CultureInfo.InvariantCulture));
            if (hello == null || hello.Length < 3 || hello[0] != "HELLO")
            {
                protocol.Close();
                return MainState.NotConnected;
            }
            if (hello[1] != RemoteHostSupportedDescription)
            {
                protocol.Close();
                error = SharedStrings.Resources.AuthorizationHostError;
                return MainState.NotAutenticated;
            }
            if (hello[2] != DpProtocol.ProtocolVersion.ToString(CultureInfo.InvariantCulture))
            {
                protocol.Close();
                return MainState.WrongProtocolVersion;
            }

            var login = protocol.Request(RequestTimeout, "LOGIN", username, password);
            if (login == null)
            {
                protocol.Close();
                return MainState.NotConnected;
            }
            if (login[0] != "OK" || login.Length < 7)
            {
                protocol.Close();
                error = login.Length > 1 ? login[1] : null;
                return MainState.NotAutenticated;
            }

            LoginContext = new LoginContext
            {
                Username = username,
                IsAdmin = login[1] == "1",
                Rights = new HashSet<string>(login[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)),
                Users = int.Parse(login[3], CultureInfo.InvariantCulture),
                UsersUsed = int.Parse(login[4], CultureInfo.InvariantCulture),
                Intercoms = int.Parse(login[5], CultureInfo.InvariantCulture),
                IntercomsUsed = int.Parse(login[6], CultureInfo.InvariantCulture)
            };
            Mapper?.Attach(protocol);
            protocol.Closed += OnClosedByHost;
            IsConnected = true;
            return MainState.Connected;
        }

        /// <summary>Pings the server; a server silent past the timeout is dropped.</summary>
        private void KeepAlive()
        {
            var protocol = _protocol;
            if (protocol == null || !IsConnected)
                return;
            if ((DateTime.UtcNow - protocol.LastReceived).TotalMilliseconds > _keepAliveTimeout)
                protocol.Close();
            else
                protocol.RequestAsync(null, "PING");
        }

        private void OnClosedByHost()
        {
            if (!IsConnected)
                return;
            EndSession();
            Raise(() => DisconnectedByHost?.Invoke());
        }

        /// <summary>Logs out and closes the connection.</summary>
        public void Disconnect()
        {
            if (!IsConnected)
                return;
            var protocol = _protocol;
            protocol.Closed -= OnClosedByHost;
            EndSession();
            protocol.RequestAsync(null, "BYE");
            protocol.Close();
            DisconnectedByUser?.Invoke();
        }

        private void EndSession()
        {
            IsConnected = false;
            LoginContext = new LoginContext();
            _keepAliveTimer?.Stop();
            _keepAliveTimer?.Dispose();
            _keepAliveTimer = null;
        }

        public bool DbIsDirty()
        {
            return Mapper != null && Mapper.IsDirty;
        }

        public bool DbAreAllChangesOk()
        {
            return Mapper != null && !Mapper.HasErrors;
        }

        public bool DbCanSave()
        {
            return DbIsDirty() && DbAreAllChangesOk();
        }

        public bool DbCanUndoAll()
        {
            return DbIsDirty();
        }

        public void DbSave(Action<bool> done)
        {
            Mapper.Save(done);
        }

        public void DbUndoAll(Action done)
        {
            Mapper.UndoAll(done);
        }

        /// <summary>Shows the busy state with text while a long operation runs.</summary>
        public void AsyncFuncStart(string busyString)
        {
            _context = _context ?? SynchronizationContext.Current;
            BusyStringChanged?.Invoke(busyString);
            IsBusyChanged?.Invoke(true);
        }

        /// <summary>Ends the busy state; may be called from any thread.</summary>
        public void AsyncFuncDone()
        {
            Raise(() => IsBusyChanged?.Invoke(false));
        }

        private void Raise(Action action)
        {
            TransactionCollBase.Post(_context, action);
        }
    }
}
