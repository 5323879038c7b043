// STAND-IN for CentralModelLib, the central unit's models and repositories, which the caller of
// CentralViewLib hands in and which are not part of this project. Plain, but what CentralViewLib
// reads from them is computed from their input: log files read line by line, files received from
// the device through pclibCS (logs, HW setup XML, device info).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Media;
using System.Xml;
using CentralViewModelLib.DeviceInfo;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace CentralModelLib.Model
{
    public enum TimestampFormat { System, Custom, HHMMSS }

    public enum SettingsType { DateTime, Time, Date, TimeInterval, Integer, LongInt, Ipv4, Ipv6, String, LongString, Password, Telephone, EnumItem }

    /// <summary>One setting of the unit's configuration.</summary>
    public class ConfigurationItem
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public SettingsType Type { get; set; }
        public object Value { get; set; }

        /// <summary>Whether value fits the setting's type; message tells why not.</summary>
        public bool IsValid(object value, out string message)
        {
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            IPAddress address;
            bool valid;
            switch (Type)
            {
                case SettingsType.Integer:
                    valid = int.TryParse(text, out _);
                    break;
                case SettingsType.LongInt:
                    valid = long.TryParse(text, out _);
                    break;
                case SettingsType.Ipv4:
                case SettingsType.Ipv6:
                    valid = IPAddress.TryParse(text, out address) && (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) == (Type == SettingsType.Ipv4);
                    break;
                default:
                    valid = true;
                    break;
            }
            message = valid ? null : SharedStrings.Resources.InvalidValue;
            return valid;
        }
    }

    /// <summary>What the find dialog searched for last.</summary>
    public class FindWindow
    {
        public string Text { get; set; }
        public bool Down { get; set; } = true;
        public bool IsCaseSensitive { get; set; }
        public ObservableCollection<string> TextHistory { get; } = new ObservableCollection<string>();
    }

    public class LevelItem
    {
        public bool Show { get; set; } = true;
        public string BackColor { get; set; }
    }

    public class GroupIdItem
    {
        public bool Show { get; set; } = true;
        public string ForeColor { get; set; }
    }

    public class IOBehavior
    {
        public string Type { get; set; }
    }

    /// <summary>How the logs viewer shows the records.</summary>
    public class LnLogsSettings
    {
        public static readonly Color _defaultBackColor = Colors.White;

        public string[] _groupStrings = { "System", "Audio", "Network", "IO", "Calls" };

        public LnLogsSettings()
        {
            LevelIds = new[] { "#FFFFC0C0", "#FFFFFFC0", "#FFFFFFFF", "#FFE0E0E0" }.Select(c => new LevelItem { BackColor = c }).ToList();
            GroupIds = new[] { "#FF000000", "#FF0000C0", "#FF006000", "#FF804000", "#FF800080" }.Select(c => new GroupIdItem { ForeColor = c }).ToList();
        }

        public bool UseColors { get; set; } = true;
        public bool ShowTimeStamps { get; set; } = true;
        public bool ShowLevels { get; set; } = true;
        public bool ShowGroups { get; set; } = true;
        public bool AutoscrollLogs { get; set; }
        public string DefaultTextColor { get; set; } = "#FF000000";
        public string CustomFormat { get; set; } = "HH:mm:ss.fff";
        public int TextSize { get; set; } = 12;
        public TimestampFormat TimestampFormat { get; set; } = TimestampFormat.HHMMSS;
        /// <summary>Milliseconds between reloads from the device.</summary>
        public double TimerRefreshRate { get; set; } = 60000;
        public List<LevelItem> LevelIds { get; set; }
        public List<GroupIdItem> GroupIds { get; set; }

        public static Color DeserializeColor(string color)
        {
            return (Color)ColorConverter.ConvertFromString(color);
        }

        public static string SerializeColor(Color color)
        {
            return color.ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace CentralModelLib.Model.RealTime
{
    /// <summary>Live values of the unit.</summary>
    public class RealTimeData
    {
        [Flags]
        public enum SYS_ERROR_FLAGS_L8
        {
            SYSERR_SYS_FILES_MISSING = 1, SYSERR_CONFIG = 2, SYSERR_CHCK_CALL_NOT_RUN = 4, SYSERR_UNIT_MISSING = 8,
            SYSERR_AUDIO_SELFTEST = 16, SYSERR_ALARM_BUTTON_STUCK = 32
        }

        [Flags]
        public enum SYS_ERROR_FLAGS_LIP
        {
            SYSERR_SYS_FILES_MISSING = 1, SYSERR_CONFIG = 2, SYSERR_LINK_DOWN = 4, SYSERR_IP_UNAVAILABLE = 8, SYSERR_AUDIO_SELFTEST = 16,
            SYSERR_ALARM_BUTTON_STUCK = 32, SYSERR_SIP_REGISTATION = 64, SYSERR_CHCK_CALL_NOT_RUN = 128, SYSERR_LIFT_SERVER_CONNECTION = 256
        }

        /// <summary>Error flags of the unit; -1 until the unit reported them.</summary>
        public int SysErrorFlags { get; set; } = -1;
    }
}

namespace CentralModelLib.Repository
{
    using CentralModelLib.Model;
    using CentralModelLib.Model.RealTime;

    public class RepositoryResultEventArgs : EventArgs
    {
        public RepositoryResultEventArgs(bool success) { Success = success; }
        public bool Success { get; private set; }
    }

    /// <summary>One record of the unit's log.</summary>
    public class LnLogRecord
    {
        public DateTime Time { get; set; }
        public ELnLogLevel Level { get; set; }
        public int GroupId { get; set; }
        public string Message { get; set; }
    }

    public class LnLogsAddedEventArgs : EventArgs
    {
        public LnLogsAddedEventArgs(IList<LnLogRecord> logs) { NewLnLogs = logs; }
        /// <summary>All records of the repository, the new ones last.</summary>
        public IList<LnLogRecord> NewLnLogs { get; private set; }
    }

    /// <summary>
    /// Receives a file of the device (through the current connection) and reads it; base of the
    /// repositories.
    /// </summary>
    public class DeviceFileRepository
    {
        private bool _processing;

        public bool IsProcessing() { return _processing; }

        protected internal void Receive(string deviceFile, Action<string> read, Action<bool> done)
        {
            _processing = true;
            string tmp = Path.GetTempFileName();
            var sequence = new Sequence(true, t =>
            {
                bool success = t.Success;
                try
                {
                    if (success)
                        read(tmp);
                }
                catch (Exception)
                {
                    success = false;
                }
                File.Delete(tmp);
                _processing = false;
                done?.Invoke(success);
            }, null, null, null);
            sequence.Add(new RecvFile(deviceFile, tmp));
            sequence.Start();
        }
    }

    /// <summary>
    /// The unit's log: read from a file (one record a line: time, level, group, message separated
    /// by tabs), written back, or received from the device; the timer reloads from the device.
    /// </summary>
    public class LnLogsRepository : DeviceFileRepository
    {
        public const string DeviceLogFile = "lnlogs.log";
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public readonly System.Timers.Timer timer = new System.Timers.Timer(60000);

        public LnLogsRepository()
        {
            timer.Elapsed += (s, e) => { if (!IsProcessing()) LoadFromDevice(null); };
        }

        public event EventHandler<LnLogsAddedEventArgs> LnLogRecordsAdded;
        public event EventHandler<EventArgs> LnLogRecordsCleared;

        public bool Opened { get; private set; }
        public List<LnLogRecord> Logs { get; } = new List<LnLogRecord>();

        public void LoadFromFile(string fileName)
        {
            var records = new List<LnLogRecord>();
            foreach (var line in File.ReadLines(fileName))
            {
                var fields = line.Split(new[] { '\t' }, 4);
                DateTime time;
                ELnLogLevel level;
                int group;
                if (fields.Length == 4 && DateTime.TryParseExact(fields[0], TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                    && Enum.TryParse(fields[1], out level) && int.TryParse(fields[2], out group))
                    records.Add(new LnLogRecord { Time = time, Level = level, GroupId = group, Message = fields[3] });
            }
            Logs.Clear();
            LnLogRecordsCleared?.Invoke(this, EventArgs.Empty);
            Logs.AddRange(records);
            Opened = true;
            LnLogRecordsAdded?.Invoke(this, new LnLogsAddedEventArgs(Logs));
        }

        public void SaveToFile(string fileName)
        {
            File.WriteAllLines(fileName, Logs.Select(r => string.Join("\t", r.Time.ToString(TimeFormat, CultureInfo.InvariantCulture), r.Level, r.GroupId, r.Message)));
        }

        /// <summary>Receives the device's log and reads it; done gets whether it succeeded.</summary>
        public void LoadFromDevice(Action<bool> done)
        {
            Receive(DeviceLogFile, LoadFromFile, done);
        }
    }

    public class LnLogsSettingsRepository
    {
        public event EventHandler<RepositoryResultEventArgs> RepoChanged;

        public LnLogsSettings LogsSettings { get; private set; } = new LnLogsSettings();
        public FindWindow FindWindow { get; } = new FindWindow();

        /// <summary>Starts over with the default settings.</summary>
        public void Reset()
        {
            LogsSettings = new LnLogsSettings();
            RepoChanged?.Invoke(this, new RepositoryResultEventArgs(true));
        }
    }

    /// <summary>
    /// The unit's HW setup, received from the device as XML: one element a block (centralunit,
    /// splitter, iomodule, audiounit, shaft, connection) with its name, place and state.
    /// </summary>
    public class HwSetupRepository : DeviceFileRepository
    {
        public const string DeviceSetupFile = "hwsetup.xml";

        public event EventHandler<RepositoryResultEventArgs> RepoChanged;
        public event Action CheckingActualHwStateActiveChanged;

        public XmlDocument Document { get; private set; } = new XmlDocument();
        public List<HwBlocksViewModelBase> HwBlocks { get; } = new List<HwBlocksViewModelBase>();
        public bool CheckingActualHwStateActive { get; private set; }

        public void Reset()
        {
            Document = new XmlDocument();
            HwBlocks.Clear();
        }

        public void LoadFromDevice(EventHandler<RepositoryResultEventArgs> done)
        {
            Receive(DeviceSetupFile, Read, success =>
            {
                var args = new RepositoryResultEventArgs(success);
                RepoChanged?.Invoke(this, args);
                done?.Invoke(this, args);
            });
        }

        private void Read(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            Document = document;
            CheckingActualHwStateActive = document.DocumentElement.GetAttribute("checking") == "1";
            HwBlocks.Clear();
            foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                HwBlocks.Add(HwBlocksViewModelBase.Create(element));
        }

        /// <summary>
        /// Asks the device to start or end checking the actual setup; false when there is no
        /// connection to ask through.
        /// </summary>
        public bool SetCheckingActualSetup(bool active, Action<bool> done)
        {
            var protocol = DpProtocol.GetInstance();
            if (protocol == null)
                return false;
            var context = System.Threading.SynchronizationContext.Current;
            protocol.RequestAsync(answer => TransactionCollBase.Post(context, () =>
            {
                bool ok = answer != null && answer[0] == "OK";
                if (ok)
                {
                    CheckingActualHwStateActive = active;
                    CheckingActualHwStateActiveChanged?.Invoke();
                }
                done(ok);
            }), "HWCHECK", active ? "1" : "0");
            return true;
        }
    }

    public class FwVersion
    {
        public int app_version_major { get; set; }
        public int rel_version_branch_num { get; set; }
    }

    public class DeviceInfo
    {
        public string SerialNumber { get; set; }
        public FwVersion FwVersion { get; set; } = new FwVersion();
        public bool IsIpDevice { get; set; }
        public RealTimeData RealTimeData { get; set; } = new RealTimeData();
    }

    /// <summary>
    /// The unit's identity and state, received from the device as "key=value" lines (serial,
    /// fw as major.branch, ip 0|1, sysErrorFlags).
    /// </summary>
    public class DeviceInfoRepository : DeviceFileRepository
    {
        public const string DeviceInfoFile = "deviceinfo.txt";

        public DeviceInfo DeviceInfo { get; private set; } = new DeviceInfo();

        public void LoadFromDevice(Action<bool> done)
        {
            Receive(DeviceInfoFile, Read, done);
        }

        private void Read(string path)
        {
            var values = File.ReadLines(path).Select(l => l.Split(new[] { '=' }, 2)).Where(f => f.Length == 2).ToDictionary(f => f[0].Trim(), f => f[1].Trim());
            var fw = values["fw"].Split('.');
            DeviceInfo = new DeviceInfo
            {
                SerialNumber = values["serial"],
                FwVersion = new FwVersion { app_version_major = int.Parse(fw[0], CultureInfo.InvariantCulture), rel_version_branch_num = int.Parse(fw[1], CultureInfo.InvariantCulture) },
                IsIpDevice = values["ip"] == "1",
                RealTimeData = new RealTimeData { SysErrorFlags = int.Parse(values["sysErrorFlags"], CultureInfo.InvariantCulture) }
            };
        }
    }
}
