// STAND-IN for CentralViewModelLib, the central unit's view models, which the caller of
// CentralViewLib hands in and which are not part of this project (see CentralModelLib.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using AppLib;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using pclibCS.External;

namespace CentralViewModelLib
{
    /// <summary>A setting in the configuration editor.</summary>
    public class ConfigurationItemViewModel : ConfigurationItem
    {
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>
    /// The unit's configuration, opened from a file: one setting a line, "group key|name|type|value",
    /// the group key naming the group's text in the shared strings.
    /// </summary>
    public class ConfigurationViewModel : ViewModelBase
    {
        public event Action Loaded;

        public ObservableCollection<ConfigurationItemViewModel> Options { get; } = new ObservableCollection<ConfigurationItemViewModel>();

        public void OpenCfg(string fileName)
        {
            Options.Clear();
            foreach (var fields in File.ReadLines(fileName).Select(l => l.Split(new[] { '|' }, 4)).Where(f => f.Length == 4))
            {
                string group = SharedStrings.Resources.ResourceManager.GetString(fields[0]) ?? fields[0];
                Options.Add(new ConfigurationItemViewModel
                {
                    Group = group.Split('|')[0],
                    Name = fields[1],
                    Type = (SettingsType)Enum.Parse(typeof(SettingsType), fields[2]),
                    Value = fields[3]
                });
            }
            Loaded?.Invoke();
        }
    }

    /// <summary>A camera of the unit; its settings are its type, DHCP on (bool) and its IP address.</summary>
    public class CameraModule
    {
        public CameraModule(LnMain lnMain, string name, IEnumerable<ConfigurationItem> config)
        {
            LnMain = lnMain;
            Name = name;
            Config = config.ToList();
        }

        public LnMain LnMain { get; private set; }
        public string Name { get; private set; }
        public List<ConfigurationItem> Config { get; private set; }
    }

    /// <summary>Network settings of a camera; Back restores them as they were.</summary>
    public class CameraDetailViewModel : ViewModelBase
    {
        private readonly CameraModule _camera;
        private readonly List<object> _saved;

        public CameraDetailViewModel(CameraModule camera)
        {
            _camera = camera;
            _saved = camera.Config.Select(c => c.Value).ToList();
        }

        public string Name { get { return _camera.Name; } }
        public IList<ConfigurationItem> Config { get { return _camera.Config; } }

        public void Back()
        {
            for (int i = 0; i < _saved.Count; i++)
                _camera.Config[i].Value = _saved[i];
        }
    }

    /// <summary>An IO module; InitIO gives it its inputs and outputs.</summary>
    public class IOModule
    {
        public string Name { get; set; }
        public int InputCount { get; set; }
        public int OutputCount { get; set; }
        public ObservableCollection<bool> Inputs { get; } = new ObservableCollection<bool>();
        public ObservableCollection<bool> Outputs { get; } = new ObservableCollection<bool>();

        public void InitIO()
        {
            while (Inputs.Count < InputCount)
                Inputs.Add(false);
            while (Outputs.Count < OutputCount)
                Outputs.Add(false);
        }
    }

    /// <summary>The module shown in the detail window; Back restores its outputs.</summary>
    public class IOModuleDetailViewModel : ViewModelBase
    {
        private readonly bool[] _outputs;

        public IOModuleDetailViewModel(Window window, IOModule module)
        {
            Module = module;
            _outputs = module.Outputs.ToArray();
        }

        public IOModule Module { get; private set; }

        public void Back()
        {
            for (int i = 0; i < _outputs.Length; i++)
                Module.Outputs[i] = _outputs[i];
        }
    }

    /// <summary>An action of the IO modules with its behaviours.</summary>
    public class IOAction : ViewModelBase
    {
        public IOAction()
        {
            AddBehaviorCmd = new RelayCommand(p => Behaviors.Add(new IOBehavior { Type = "Activation" }), "AddBehavior");
            DeleteBehaviorCmd = new RelayCommand(p => Behaviors.Remove(SelectedBehavior), p => SelectedBehavior != null, "DeleteBehavior");
        }

        public string Name { get; set; }
        public ObservableCollection<IOBehavior> Behaviors { get; } = new ObservableCollection<IOBehavior>();
        public IOBehavior SelectedBehavior { get; set; }
        public RelayCommand AddBehaviorCmd { get; private set; }
        public RelayCommand DeleteBehaviorCmd { get; private set; }
    }

    public class IOModulesViewModel : ViewModelBase
    {
        private IOAction _selectedIOAction;

        public IOModulesViewModel()
        {
            AddActionCmd = new RelayCommand(p => Actions.Add(new IOAction { Name = "Action " + (Actions.Count + 1) }), "AddAction");
            DeleteActionCmd = new RelayCommand(p => { foreach (var a in SelectedIOActions) Actions.Remove(a); }, p => SelectedIOActions.Count > 0, "DeleteAction");
        }

        public ObservableCollection<IOModule> Modules { get; } = new ObservableCollection<IOModule>();
        public ObservableCollection<IOAction> Actions { get; } = new ObservableCollection<IOAction>();
        public List<IOAction> SelectedIOActions { get; set; } = new List<IOAction>();
        public RelayCommand AddActionCmd { get; private set; }
        public RelayCommand DeleteActionCmd { get; private set; }

        public IOAction SelectedIOAction
        {
            get { return _selectedIOAction; }
            set { _selectedIOAction = value; OnPropertyChanged("SelectedIOAction"); }
        }
    }
}

namespace CentralViewModelLib.Camera
{
    /// <summary>The camera's image, received from the device (its file camera.png).</summary>
    public class CameraImageViewModel : ViewModelBase
    {
        public const string DeviceImageFile = "camera.png";

        public CameraImageViewModel(CameraModule module)
        {
            Module = module;
            new DeviceFileRepository().Receive(DeviceImageFile, path =>
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path);
                image.EndInit();
                Image = image;
                OnPropertyChanged("Image");
            }, null);
        }

        public CameraModule Module { get; private set; }
        public ImageSource Image { get; private set; }
    }

    /// <summary>
    /// Plays the frames of a recorded message; the messages are received from the device (its
    /// file cameramessages.txt, one message a line).
    /// </summary>
    public class CameraImagePlayerViewModel : ViewModelBase
    {
        public const string DeviceMessagesFile = "cameramessages.txt";
        private int _frame;

        public CameraImagePlayerViewModel()
        {
            new DeviceFileRepository().Receive(DeviceMessagesFile, path =>
            {
                foreach (var line in File.ReadLines(path).Where(l => l.Length > 0))
                    Messages.Add(line);
            }, null);
        }

        public event Action<int> FrameChanged;

        public ObservableCollection<string> Messages { get; } = new ObservableCollection<string>();
        public string SelectedItem { get; set; }

        public int Frame
        {
            get { return _frame; }
            set { if (_frame != value) { _frame = value; FrameChanged?.Invoke(value); OnPropertyChanged("Frame"); } }
        }

        public void PlaySelectedItem()
        {
            Frame = 0;
        }
    }
}

namespace CentralViewModelLib.ConfigAppData
{
    /// <summary>The viewer's own settings, kept by AppConfigProvider.</summary>
    public class ConfigData
    {
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, bool> GroupsDictionary { get; } = new Dictionary<string, bool>();

        /// <summary>GroupsDictionary as XML can hold it.</summary>
        public string[] ExpandedGroups
        {
            get { return GroupsDictionary.Select(g => (g.Value ? "1" : "0") + g.Key).ToArray(); }
            set { foreach (var g in value) GroupsDictionary[g.Substring(1)] = g[0] == '1'; }
        }

        public Visibility AdvancedSettingsView { get; set; } = Visibility.Collapsed;
    }
}

namespace CentralViewModelLib.DeviceInfo
{
    public enum AudioUnitType
    {
        Miscellaneous, MachineRoom, Shaft, Special, Compact, FiremanCabin, FiremanElevator, Intercom, Car, Camera, Fireman, FiremanCar, ShaftAntivandal,
        ACUSTOMER, AFLOOR, APHYSICALDISABLED, APMR, ANOT, APREGNANT, ASTRETCHER, AUNKNOWN, AVISUALDISABLED, AWHEELCHAIR
    }

    public enum AudioUnitState
    {
        Unknown, OK, MISSING, Connected, Ready, InCall, Upgrading, NoConnectionWithRequired, ConnectedWithRequired, ReadyWithRequired,
        InCallConnectedWithRequired, InCallUpgradingWithRequired, UpgradingWithRequired, UpgradingBootWithRequired, BootVersionWithRequired,
        UpgradingVersionWithRequired
    }

    /// <summary>A block of the HW scheme, placed at X, Y, built from its element of the setup XML.</summary>
    public class HwBlocksViewModelBase : ViewModelBase
    {
        private bool _descriptionVisible;

        public string Name { get; set; }
        public string Description { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public bool DescriptionVisible
        {
            get { return _descriptionVisible; }
            set { _descriptionVisible = value; OnPropertyChanged("DescriptionVisible"); }
        }

        public static HwBlocksViewModelBase Create(XmlElement element)
        {
            HwBlocksViewModelBase block;
            switch (element.Name)
            {
                case "centralunit": block = new CentralUnitViewModel(); break;
                case "splitter": block = new SplitterViewModel(); break;
                case "iomodule": block = new IOModuleViewModel(); break;
                case "shaft": block = new ShaftViewModel { Car2 = element.GetAttribute("car2") == "1" }; break;
                case "connection": block = new ConnectionViewModel(); break;
                case "audiounit":
                    block = new AudioUnitViewModel
                    {
                        Type = (AudioUnitType)Enum.Parse(typeof(AudioUnitType), element.GetAttribute("type")),
                        State = (AudioUnitState)Enum.Parse(typeof(AudioUnitState), element.GetAttribute("state"))
                    };
                    break;
                default: block = new HwBlocksViewModelBase(); break;
            }
            block.Name = element.GetAttribute("name");
            block.Description = element.GetAttribute("description");
            block.X = double.Parse("0" + element.GetAttribute("x"), CultureInfo.InvariantCulture);
            block.Y = double.Parse("0" + element.GetAttribute("y"), CultureInfo.InvariantCulture);
            return block;
        }
    }

    public class CentralUnitViewModel : HwBlocksViewModelBase { }
    public class SplitterViewModel : HwBlocksViewModelBase { }
    public class IOModuleViewModel : HwBlocksViewModelBase { }
    public class ConnectionViewModel : HwBlocksViewModelBase { }

    public class ShaftViewModel : HwBlocksViewModelBase
    {
        public bool Car2 { get; set; }
    }

    public class AudioUnitViewModel : HwBlocksViewModelBase
    {
        public AudioUnitType Type { get; set; }
        public AudioUnitState State { get; set; }
    }
}

namespace CentralViewModelLib.LnLogs
{
    /// <summary>A log record as the viewer shows it, with its colours.</summary>
    public class LnLogRecordViewModel : ViewModelBase
    {
        private readonly LnLogRecord _record;
        private Brush _backBrush = Brushes.White;
        private Brush _foreBrush = Brushes.Black;

        public LnLogRecordViewModel(LnLogRecord record) { _record = record; }

        public DateTime TimeProp { get { return _record.Time; } }
        public ELnLogLevel LevelProp { get { return _record.Level; } }
        public int GroupIdProp { get { return _record.GroupId; } }
        public string MessageProp { get { return _record.Message; } }
        public Brush BackBrush { get { return _backBrush; } }
        public Brush ForeBrush { get { return _foreBrush; } }

        public void SetBackColor(Color color) { _backBrush = new SolidColorBrush(color); OnPropertyChanged("BackBrush"); }
        public void SetForeColor(Color color) { _foreBrush = new SolidColorBrush(color); OnPropertyChanged("ForeBrush"); }
    }

    /// <summary>A log level: shown or not, and its background.</summary>
    public class LevelItemViewModel : ViewModelBase
    {
        private readonly LevelItem _item;
        private readonly Action<object> _changed;

        public LevelItemViewModel(LevelItem item, Action<object> changed) { _item = item; _changed = changed; }

        public bool ShowProp
        {
            get { return _item.Show; }
            set { _item.Show = value; OnPropertyChanged("ShowProp"); _changed(this); }
        }

        public Color BackColorProp
        {
            get { return LnLogsSettings.DeserializeColor(_item.BackColor); }
            set { _item.BackColor = LnLogsSettings.SerializeColor(value); OnPropertyChanged("BackColorProp"); _changed(this); }
        }
    }

    /// <summary>A log group: shown or not, and its text colour.</summary>
    public class GroupIdItemViewModel : ViewModelBase
    {
        private readonly GroupIdItem _item;
        private readonly Action<object> _showChanged;
        private readonly Action<object> _colorChanged;

        public GroupIdItemViewModel(GroupIdItem item, Action<object> showChanged, Action<object> colorChanged)
        {
            _item = item;
            _showChanged = showChanged;
            _colorChanged = colorChanged;
        }

        public bool ShowProp
        {
            get { return _item.Show; }
            set { _item.Show = value; OnPropertyChanged("ShowProp"); _showChanged(this); }
        }

        public Color ForeColorProp
        {
            get { return LnLogsSettings.DeserializeColor(_item.ForeColor); }
            set { _item.ForeColor = LnLogsSettings.SerializeColor(value); OnPropertyChanged("ForeColorProp"); _colorChanged(this); }
        }
    }
}

namespace CentralViewModelLib.Notifications.ViewModels
{
    /// <summary>Notifications of the unit, each an action with behaviours.</summary>
    public class NotificationsViewModel : ViewModelBase
    {
        public NotificationsViewModel()
        {
            AddBehaviourCmd = new RelayCommand(p => SelectedNotification.AddBehaviorCmd.Execute(null), p => SelectedNotification != null, "AddBehaviour");
            DeleteBehaviourCmd = new RelayCommand(p => SelectedNotification.DeleteBehaviorCmd.Execute(null), p => SelectedNotification?.SelectedBehavior != null, "DeleteBehaviour");
        }

        public ObservableCollection<IOAction> Notifications { get; } = new ObservableCollection<IOAction>();
        private IOAction _selectedNotification;

        public IOAction SelectedNotification
        {
            get { return _selectedNotification; }
            set { _selectedNotification = value; OnPropertyChanged("SelectedNotification"); }
        }
        public RelayCommand AddBehaviourCmd { get; private set; }
        public RelayCommand DeleteBehaviourCmd { get; private set; }
    }
}
