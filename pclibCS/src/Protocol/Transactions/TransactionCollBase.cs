using System;
using System.Threading;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// One exchange with the peer (or a collection of them). Run calls done once it has ended,
    /// with Success telling how.
    /// </summary>
    public abstract class TransactionCollBase
    {
        public bool Success { get; protected set; }

        public abstract void Run(DpProtocol protocol, Action done);

        /// <summary>Runs action through context when there is one, else at once.</summary>
        public static void Post(SynchronizationContext context, Action action)
        {
            if (context != null)
                context.Post(state => action(), null);
            else
                action();
        }
    }

    /// <summary>
    /// Transactions run one after another. The callbacks run on the synchronization context of
    /// the thread that called Start (the UI thread of a program).
    /// </summary>
    public class Sequence : TransactionCollBase
    {
        private readonly bool _stopOnError;
        private readonly Action<TransactionCollBase> _completed;
        private readonly Action<TransactionCollBase> _started;
        private readonly Action<int> _progressChanged;
        private readonly DpProtocol _protocol;
        private readonly System.Collections.Generic.List<TransactionCollBase> _items = new System.Collections.Generic.List<TransactionCollBase>();
        private SynchronizationContext _context;

        /// <param name="stopOnError">Skip the rest after the first failed transaction.</param>
        /// <param name="completed">Called with this sequence when it has ended.</param>
        /// <param name="started">Called when the sequence starts, or null.</param>
        /// <param name="progressChanged">Called with the percentage done after each transaction, or null.</param>
        /// <param name="protocol">The connection to use; null means the current one.</param>
        public Sequence(bool stopOnError, Action<TransactionCollBase> completed, Action<TransactionCollBase> started, Action<int> progressChanged, DpProtocol protocol)
        {
            _stopOnError = stopOnError;
            _completed = completed;
            _started = started;
            _progressChanged = progressChanged;
            _protocol = protocol;
        }

        public void Add(TransactionCollBase transaction)
        {
            _items.Add(transaction);
        }

        public void Start()
        {
            _context = SynchronizationContext.Current;
            _started?.Invoke(this);
            Run(_protocol ?? DpProtocol.GetInstance(), () => Post(_context, () => _completed?.Invoke(this)));
        }

        public override void Run(DpProtocol protocol, Action done)
        {
            Success = true;
            RunFrom(0, protocol, done);
        }

        private void RunFrom(int index, DpProtocol protocol, Action done)
        {
            if (index == _items.Count || (!Success && _stopOnError))
            {
                done();
                return;
            }
            if (protocol == null)
            {
                Success = false;
                done();
                return;
            }
            _items[index].Run(protocol, () =>
            {
                Success &= _items[index].Success;
                if (_progressChanged != null)
                    Post(_context, () => _progressChanged((index + 1) * 100 / _items.Count));
                RunFrom(index + 1, protocol, done);
            });
        }
    }

    /// <summary>
    /// Receives a file of the peer (by its name there) and writes it to a local path.
    /// </summary>
    public class RecvFile : TransactionCollBase
    {
        private readonly string _remoteName;
        private readonly string _localPath;

        public RecvFile(string remoteName, string localPath)
        {
            _remoteName = remoteName;
            _localPath = localPath;
        }

        public override void Run(DpProtocol protocol, Action done)
        {
            protocol.RequestAsync(answer =>
            {
                try
                {
                    Success = answer != null && answer.Length == 2 && answer[0] == "OK";
                    if (Success)
                        System.IO.File.WriteAllBytes(_localPath, Convert.FromBase64String(answer[1]));
                }
                catch (Exception)
                {
                    Success = false;
                }
                done();
            }, "FILE", _remoteName);
        }
    }
}
