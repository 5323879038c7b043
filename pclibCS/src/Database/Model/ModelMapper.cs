using System;
using System.Threading;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace pclibCS.Database.Model
{
    /// <summary>
    /// Client side of the server's database: keeps the state the server reports (unsaved changes,
    /// changes with errors) and asks the server to save or undo them.
    /// </summary>
    public class ModelMapper
    {
        public event Action<bool> BusyChanged;
        public event Action<int> ProgressChanged;

        /// <summary>Raised on the connection's thread when the server reports a new error state.</summary>
        public event Action<bool> HasErrorsChanged;

        /// <summary>Raised on the connection's thread whenever the server reports the database state.</summary>
        public event Action StateChanged;

        public bool IsDirty { get; private set; }
        public bool HasErrors { get; private set; }

        /// <summary>Follows the database state that the peer of this connection reports.</summary>
        public void Attach(DpProtocol protocol)
        {
            SetState(false, false);
            protocol.Notification += OnNotification;
        }

        private void OnNotification(string[] message)
        {
            // "DB", dirty, errors
            if (message.Length == 3 && message[0] == "DB")
                SetState(message[1] == "1", message[2] == "1");
        }

        private void SetState(bool dirty, bool errors)
        {
            IsDirty = dirty;
            if (HasErrors != errors)
            {
                HasErrors = errors;
                HasErrorsChanged?.Invoke(errors);
            }
            StateChanged?.Invoke();
        }

        /// <summary>Asks the server to save; done gets whether it did.</summary>
        public void Save(Action<bool> done)
        {
            Call("DBSAVE", done);
        }

        /// <summary>Asks the server to drop every unsaved change.</summary>
        public void UndoAll(Action done)
        {
            Call("DBUNDO", ok => done?.Invoke());
        }

        private void Call(string command, Action<bool> done)
        {
            var context = SynchronizationContext.Current;
            var protocol = DpProtocol.GetInstance();
            BusyChanged?.Invoke(true);
            Action<string[]> answer = a => TransactionCollBase.Post(context, () =>
            {
                if (a != null && a.Length == 3 && a[0] == "DB")
                    SetState(a[1] == "1", a[2] == "1");
                ProgressChanged?.Invoke(100);
                BusyChanged?.Invoke(false);
                done?.Invoke(a != null && a.Length == 3);
            });
            if (protocol == null)
                answer(null);
            else
                protocol.RequestAsync(answer, command);
        }
    }
}
