/*
 * Presents a device's log records in a filtered, colour-coded WPF list and edits the viewer
 * settings that drive it. Records from the log repository are wrapped in LnLogRecordViewModel
 * objects kept in a plain list, and the list is shown through its default collection view with
 * FilterLogs as the filter. Most property setters write into the shared LnLogsSettings model and
 * then call Refresh, which re-runs the filter and then recolours the visible records. Repository
 * events for added or cleared records are moved onto the window's dispatcher before the list is
 * touched. A find dialog drives a forward or backward text search that remembers the current
 * position and can wrap around after asking the user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;
using AppLib;
using AppLib.ModalDialogs;
using AppLib.Settings;
using SharedStrings;

using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralViewModelLib.ConfigAppData;
using pclibCS.External;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Threading;
using CentralViewModelLib.LnLogs;
using System.Windows.Threading;
using System.Globalization;

namespace CentralViewLib.LnLogs
{
    public class LnAllLogsViewModel : ViewModelBase, IDataErrorInfo
    {

        #region Public Events

        /// <summary>
        /// Log config save/load event
        /// </summary>
        public event EventHandler LogSaveLoadEvent;

        #endregion Public Events

        #region Private Fields


        /// <summary>
        /// Time range exposed for binding; the from/to values are overwritten with the first and
        /// last record times whenever the actual start and end times are recomputed.
        /// </summary>
        private DateTime _TimeFilterFrom;
        private DateTime _TimeFilterTo;
        /// <summary>
        /// Needed for the connection state used by CanCmd and for the busy indicator around file
        /// loading.
        /// </summary>
        private LnMain _lnMain;   //This Cannot be readonly as localization support needs dynamic setting that object.
        private DateTime _ActLogsStartTime;
        private DateTime _ActLogsEndTime;
        private Int32 _ActLogsCount;
        private LnLogsRepository _logsRepository;
        private LnLogsSettingsRepository _logsSettingsRepository;
        private LnLogsSettings _logsSettingsModel;
        /// <summary>
        /// Wrappers kept in the same order as the repository's record list, so the add handler can
        /// use this list's count as the index of the first new repository record.
        /// </summary>
        private List<LnLogRecordViewModel> _logs;
        private FindWindowView _findView;
        private Window _Window;
        /// <summary>
        /// Default view over _logs with FilterLogs applied; because _logs is a plain List, the view
        /// only picks up additions and removals when Refresh is called.
        /// </summary>
        private ICollectionView _logsView;
        /// <summary>
        /// One entry per configured level, in settings order; FilterLogs and GetBackColor index it
        /// directly with a record's level value.
        /// </summary>
        private List<LevelItemViewModel> _levels;
        /// <summary>
        /// Observable because it is cleared and refilled when the settings repository reports a
        /// change, and the bound group list must follow.
        /// </summary>
        private ObservableCollection<GroupIdItemViewModel> _groupIds;
        /// <summary>
        /// Holds the custom format exactly as typed, including text that failed validation and was
        /// therefore not written to the settings model.
        /// </summary>
        private string customFormatProp;
        /// <summary>
        /// Gates the repository timer: TimerRefreshRate and EnableReloading restart the timer only
        /// while this is true.
        /// </summary>
        private bool _reloadFromDeviceEnabled;
        private RelayCommand _refreshCommand;
        private bool _logsAreLoaded;
        private RelayCommand _findCommand;
        private RelayCommand _findNextCommand;
        private RelayCommand _SaveLogCfgCommand;
        private RelayCommand _LoadLogCfgCommand;

        /// <summary>
        /// Public backing field for SelectAllCmd, assigned once in the constructor.
        /// </summary>
        public RelayCommand _SelectAllCmd;
        public RelayCommand _UnselectAllCmd;

        #endregion Private Fields

        #region Public Properties


        /// <summary>
        /// Default Text Color
        /// </summary>
        internal string DefaultTextColor
        {
            // Read from the repository's current settings object, which is the colour used by
            // SetForeColor when colouring is off.
            get { return _logsSettingsRepository.LogsSettings.DefaultTextColor; }
        }

        /// <summary>
        /// Logs
        /// </summary>
        public ICollectionView Logs
        {
            get { return _logsView; }
        }

        /// <summary>
        /// Log Levels
        /// </summary>
        public List<LevelItemViewModel> Levels
        {
            get { return _levels; }
        }

        /// <summary>
        /// Log GroupIds
        /// </summary>
        public ObservableCollection<GroupIdItemViewModel> GroupIds
        {
            get { return _groupIds; }
        }

        /// <summary>
        /// Use Colors Property
        /// </summary>
        public Boolean UseColorsProp
        {
            get
            {
                // Turning colours on or off recolours at once through SettingColors, without
                // re-running the filter.
                return _logsSettingsModel.UseColors;
            }
            set
            {
                _logsSettingsModel.UseColors = value;
                OnPropertyChanged("UseColorsProp");
                SettingColors();
            }
        }

        /// <summary>
        /// Show Time Stamps Property
        /// </summary>
        public Boolean ShowTimeStampsProp
        {
            get
            {
                return _logsSettingsModel.ShowTimeStamps;
            }
            set
            {
                _logsSettingsModel.ShowTimeStamps = value;
                OnPropertyChanged("ShowTimeStampsProp");
            }
        }

        /// <summary>
        /// Show Levels Column Property
        /// </summary>
        public Boolean ShowLevelsProp
        {
            get
            {
                return _logsSettingsModel.ShowLevels;
            }
            set
            {
                _logsSettingsModel.ShowLevels = value;
                OnPropertyChanged("ShowLevelsProp");
            }
        }

        /// <summary>
        /// Show Groups Column Property
        /// </summary>
        public Boolean ShowGroupsProp
        {
            get
            {
                return _logsSettingsModel.ShowGroups;
            }
            set
            {
                _logsSettingsModel.ShowGroups = value;
                OnPropertyChanged("ShowGroupsProp");
            }
        }

        /// <summary>
        /// Colors Property
        /// </summary>
        public Color DefaultTextColorProp
        {
            get
            {
                // The settings model stores the colour in serialized form; the getter and setter
                // convert through LnLogsSettings each time.
                return LnLogsSettings.DeserializeColor(_logsSettingsModel.DefaultTextColor);
            }
            set
            {
                _logsSettingsModel.DefaultTextColor = LnLogsSettings.SerializeColor(value);
                OnPropertyChanged("DefaultTextColorProp");
                // Refresh re-runs the filter and reapplies colours, so the new default colour
                // reaches the records that are visible now.
                Refresh();
            }
        }
        
        /// <summary>
        /// Text Height Property
        /// </summary>
        public int TextSizeProp
        {
            get
            {
                return _logsSettingsModel.TextSize;
            }
            set
            {
                _logsSettingsModel.TextSize = value;
                OnPropertyChanged("TextSizeProp");
            }
        }

        /// <summary>
        /// Show Time Format Properties
        /// </summary>
        [XmlIgnore]
        public TimestampFormat TimestampFormatProp
        {
            get
            {
                return _logsSettingsModel.TimestampFormat;
            }
            set
            {
                _logsSettingsModel.TimestampFormat = value;
                OnPropertyChanged("TimestampFormatProp");
                // Refresh is called after the format changes so the timestamps of the visible
                // records are shown again.
                Refresh();
            }
        }

        /// <summary>
        /// Set when the last CustomFormatProp value made DateTime.ToString throw a FormatException;
        /// the IDataErrorInfo indexer reports it.
        /// </summary>
        private bool invalidCustomFormat;

        /// <summary>
        /// Custom Timeformat Property
        /// </summary>
        [XmlIgnore]
        public string CustomFormatProp
        {
            get
            {
                return customFormatProp;
            }
            set 
            {
                customFormatProp = value;
                try
                {
                    // Formats the current time only to test the format string; the result is
                    // discarded, and a FormatException here skips the refresh and the write to
                    // settings below.
                    DateTime.Now.ToString(value);

                    Refresh();
                    // Written to the settings model only after the trial format and the refresh
                    // have both succeeded, so settings keep the last working format.
                    _logsSettingsModel.CustomFormat = value;
                    invalidCustomFormat = false;
                }
                catch (System.FormatException )
                {
                    // The typed text stays in customFormatProp for the binding, while the settings
                    // model keeps its previous format.
                    invalidCustomFormat = true;
                }
                catch (Exception)
                {
                    // swallow other exceptions, we dont care
                }

                // Raised in every case so the binding re-queries the indexer and shows or clears
                // the validation error.
                OnPropertyChanged("CustomFormatProp");
            }
        }

        /// <summary>
        /// Log SettingsModel
        /// </summary>
        public LnLogsSettings LogsSettings
        {
            get
            {
                return _logsSettingsModel;
            }
        }

        /// <summary>
        /// Timefilter from
        /// </summary>
        public DateTime TimeFilterFromProp
        {
            get
            { return _TimeFilterFrom; }
            set
            {
                _TimeFilterFrom = value;
                OnPropertyChanged("TimeFilterFromProp");
                Refresh();
            }
        }

        /// <summary>
        /// Autoscroll Logs Property
        /// </summary>
        public Boolean AutoscrollLogsProp
        {
            get
            {
                return _logsSettingsModel.AutoscrollLogs;
            }
            set
            {
                // The equality check keeps change notifications from being raised when the value
                // is set again unchanged.
                if (_logsSettingsModel.AutoscrollLogs != value)
                {
                    _logsSettingsModel.AutoscrollLogs = value;
                    OnPropertyChanged("AutoscrollLogsProp");
                }
            }
        }

        /// <summary>
        /// Timer Refresh Rate Property
        /// </summary>
        public Double TimerRefreshRate
        {
            get
            {
                // Settings hold the rate in milliseconds while this property works in minutes; for
                // example, 120000 ms reads as 2.
                return _logsSettingsModel.TimerRefreshRate / 60000;
            }
            set
            {
                if (_logsRepository.timer.Interval != value)
                {
                    _logsRepository.timer.Stop();                                   // Stop timer
                    // Converts minutes to timer milliseconds, for example 2 becomes 2 * 1000 * 60
                    // = 120000, and stores the same value in the settings model.
                    _logsSettingsModel.TimerRefreshRate = _logsRepository.timer.Interval = value * 1000 * 60;                 // Interval in miliseconds
                    // The timer is stopped before the interval changes and restarted only when
                    // device reloading is switched on, so changing the rate never starts reloading
                    // by itself.
                    if (_reloadFromDeviceEnabled)
                    {
                        _logsRepository.timer.Start();                              // Start timer again
                    }                    
                    OnPropertyChanged("TimerRefreshRate");
                }
            }
        }

        /// <summary>
        /// Enable/Disable Reload From Device Property
        /// </summary>
        public bool ReloadFromDeviceEnabled
        {
            get
            {
                return _reloadFromDeviceEnabled;
            }
            set
            {
                if (_reloadFromDeviceEnabled != value)
                {
                    _reloadFromDeviceEnabled = value;

                    // Switching reloading on starts the repository timer at once with its current
                    // interval; switching it off stops the timer.
                    if (_reloadFromDeviceEnabled)
                    {
                        _logsRepository.timer.Start();
                    }
                    else
                    {
                        _logsRepository.timer.Stop();
                    }
                    OnPropertyChanged("ReloadFromDeviceEnabled");
                }
            }
        }

        /// <summary>
        /// Timefilter to
        /// </summary>
        public DateTime TimeFilterToProp
        {
            get
            { return _TimeFilterTo; }
            set
            {
                _TimeFilterTo = value;
                OnPropertyChanged("TimeFilterToProp");
                Refresh();
            }
        }

        /// <summary>
        /// Actual Logs Start Time
        /// </summary>
        [XmlIgnore]
        public DateTime ActLogsStartTimeProp
        {
            get { return _ActLogsStartTime; }
            set
            {
                _ActLogsStartTime = value;
                OnPropertyChanged("ActLogsStartTimeProp");
                // Moving the start time also moves the from-filter, whose setter refreshes the
                // view.
                TimeFilterFromProp = value;        // Filter Logs
            }
        }

        /// <summary>
        /// Actual Logs End Time
        /// </summary>
        [XmlIgnore]
        public DateTime ActLogsEndTimeProp
        {
            get { return _ActLogsEndTime; }
            set
            {
                _ActLogsEndTime = value;
                OnPropertyChanged("ActLogsEndTimeProp");
                // Moving the end time also moves the to-filter, which refreshes the view a second
                // time.
                TimeFilterToProp = value;
            }
        }

        /// <summary>
        /// Actual Logs Count
        /// </summary>
        [XmlIgnore]
        public int ActLogsCountProp
        {
            get { return _ActLogsCount; }
            set
            {
                // Set from the full record list in SetActCount, so it counts hidden records as
                // well.
                _ActLogsCount = value;
                OnPropertyChanged("ActLogsCountProp");
            }
        }

        /// <summary>
        /// Refresh Command
        /// </summary>
        public RelayCommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        /// <summary>
        /// Logs Are Loaded Property
        /// </summary>
        public bool LogsAreLoaded
        {
            get { return _logsAreLoaded; }
            set
            {
                _logsAreLoaded = value;
                OnPropertyChanged("LogsAreLoaded");
            }
        }

        /// <summary>
        /// Find Command
        /// </summary>
        public ICommand FindCommand
        {
            get { return _findCommand; }
        }
        
        /// <summary>
        /// Find Next Command
        /// </summary>
        public ICommand FindNextCommand
        {
            get { return _findNextCommand; }
        }

        /// <summary>
        /// Save Log Cfg Command
        /// </summary>
        public RelayCommand SaveLogCfgCommand
        {
            get { return _SaveLogCfgCommand; }
            set
            {
                _SaveLogCfgCommand = value;
                OnPropertyChanged("SaveLogCfgCommand");
            }
        }

        /// <summary>
        /// Load Log Cfg Command Command
        /// </summary>
        public RelayCommand LoadLogCfgCommand
        {
            get { return _LoadLogCfgCommand; }
            set
            {
                _LoadLogCfgCommand = value;
                OnPropertyChanged("LoadLogCfgCommand");
            }
        }

        public RelayCommand SelectAllCmd
        {
            get { return _SelectAllCmd; }
        }

        public RelayCommand UnselectAllCmd
        {
            get { return _UnselectAllCmd; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Repository Open Property
        /// </summary>
        public bool Opened
        {
            get { return _logsRepository.Opened; }
        }

        // current item index
        /// <summary>
        /// Current Item Idx
        /// </summary>
        public int CurrentItemIdx
        {
            // Position of the current item within the filtered view, or -1 when there is none; the
            // find logic starts its search next to this position.
            get; set;
        }

        /// <summary>
        /// Current Items Property
        /// </summary>
        public object CurrentItem
        {
            get
            {
                // Taken from the view's current position, which the CurrentItem setter and the
                // find logic move.
                return Logs.CurrentItem;
            }
            set
            {
                // After moving the view's current item, the loop searches the filtered view for
                // the same object to get its index. For example, if the item is the third visible
                // record the index is 2, and an item that is not visible leaves -1.
                Logs.MoveCurrentTo(value);
                int idx = 0;
                CurrentItemIdx = -1;
                foreach (var item in Logs)
                {
                    if (item == value)
                    {
                        CurrentItemIdx = idx;
                        break;
                    }
                    idx++;
                }
                OnPropertyChanged("CurrentItem");
            }
        }

        #endregion Public Methods

        #region Commands

        /// <summary>
        /// Expandet Cmd
        /// </summary>
        [XmlIgnore]
        public ICommand Expandet
        {
            get;
            private set;
        }

        /// <summary>
        /// Collapsed Cmd
        /// </summary>
        [XmlIgnore]
        public ICommand Collapsed
        {
            get;
            private set;
        }

        #endregion Commands


        #region Setting

        /// <summary>
        /// Callback from the view that scrolls a record into sight; FindFullText calls it on every
        /// match without a null check, so it must be set before a search runs.
        /// </summary>
        public Action<LnLogRecordViewModel> EnsureVisible;

        /// <summary>
        /// Application config shared through AppConfigProvider; VisibleSetting writes the
        /// advanced-settings visibility back into it.
        /// </summary>
        private ConfigData configData;
        private Visibility _visibleSetting;

        /// <summary>
        /// Visible Setting
        /// </summary>
        [XmlIgnore]
        public Visibility VisibleSetting
        {
            get
            {
                return _visibleSetting;
            }
            set
            {
                // Saves the application config only on a real change; setting the value it already
                // has does nothing.
                if (_visibleSetting != value)
                {
                    _visibleSetting = value;
                    configData.AdvancedSettingsView = _visibleSetting;
                    AppConfigProvider<ConfigData>.SaveConfigData();
                    OnPropertyChanged("VisibleSetting");
                }
            }
        }

        #endregion

        #region ContextMenu


        /// <summary>
        /// Context menu items
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<ContextMenuItem> ContextMenuItems
        {
            get;
            private set;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Constructor for LogsViewModel
        /// </summary>
        /// <param name="lnMain">LnMain reference</param>
        /// <param name="logsRepository">LogRepository</param>
        public LnAllLogsViewModel(LnMain lnMain, Window window, LnLogsSettingsRepository settingsRepository, LnLogsRepository logsRepository)
        {
            // Only the two repositories are checked for null; lnMain and window are stored without
            // any check.
            if (settingsRepository == null)
            {
                throw new ArgumentNullException("settingsRepository");
            }

            if (logsRepository == null)
            {
                throw new ArgumentNullException("logsRepository");
            }

            _lnMain = lnMain;
            _logsRepository = logsRepository;
            _logsSettingsRepository = settingsRepository;
            _logsSettingsModel = _logsSettingsRepository.LogsSettings;
            // Runs the custom-format validation for the stored format before the view exists.
            CustomFormatProp = _logsSettingsModel.CustomFormat;

            _findCommand = new RelayCommand(
                param => FindFullTextCmd(),
                x => Logs != null && _logs != null && _logs.Count > 0, "FindFullText");
            _findNextCommand = new RelayCommand(
                param => FindNextFullTextCmd(),
                x => Logs != null && _logs != null && _logs.Count > 0, "FindNextFullText");

            ContextMenuItems = new ObservableCollection<ContextMenuItem>();
            ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = Resources.MainMenuOpenLogs,
                StringIcon = "\uE1A5",
                Command = new RelayCommand(param => OpenLogs(),"OpenLogsFromFile"),
            });

            ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = Resources.MainMenuSaveLogs,
                StringIcon = "\uE105",
                Command = new RelayCommand(param => SaveLogs(), x => Logs != null && _logs != null && _logs.Count > 0, "SaveLogsToFile"),
            });

            ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = Resources.MainMenuReadLogs,
                StringIcon = "\uE118",
                Command = new RelayCommand(param => LoadLogsFromDevice(),param=>CanCmd(), "LoadLogsFromDevice")
            });


            ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = Resources.LogView_find,
                StringIcon = "\uE11A",
                Command = this._findCommand,
            });

            ContextMenuItems.Add(new ContextMenuItem()
            {
                Content = Resources.LogView_findnext,
                StringIcon = "\uE11A",
                Command = this._findNextCommand,
            });

            // Add Event
            // Log added event
            _logsRepository.LnLogRecordsAdded += new EventHandler<LnLogsAddedEventArgs>(_logsRepository_LnLogRecordAdded);

            // Log cleared even
            _logsRepository.LnLogRecordsCleared += new EventHandler<EventArgs>(_logsRepository_LnLogRecordsCleared);

            // Settings changed event
            settingsRepository.RepoChanged += new EventHandler<RepositoryResultEventArgs>(infoRepoChanged);

            // Snapshot of the records the repository already holds; later additions arrive through
            // the add event, which continues from this list's count.
            _logs = logsRepository.Logs.Select(log => new LnLogRecordViewModel(log)).ToList();

            _levels = new List<LevelItemViewModel>();
            foreach (LevelItem item in _logsSettingsModel.LevelIds)
            {
                // Each level item gets Refresh as its callback, so changing a level's options
                // re-filters and recolours.
                _levels.Add(new LevelItemViewModel(item, param => Refresh()));
            }

            _groupIds = new ObservableCollection<GroupIdItemViewModel>();
            foreach (GroupIdItem item in _logsSettingsModel.GroupIds)
            {
                // Group items get two callbacks: one re-filters and recolours, the other only
                // recolours.
                _groupIds.Add(new GroupIdItemViewModel(item, param => Refresh(), param => SettingColors()));
            }
            _logsAreLoaded = false;
            _logsView = CollectionViewSource.GetDefaultView(_logs);
            // The filter must be set after _logs is filled; from here on every Refresh
            // re-evaluates FilterLogs for each record.
            _logsView.Filter = new Predicate<object>(FilterLogs);
            _refreshCommand = new RelayCommand(param=>Refresh(),"Refresh");
            _LoadLogCfgCommand = new RelayCommand(param => LoadLogCfgClicked(), "LoadLogsCfg");
            _SaveLogCfgCommand = new RelayCommand(param => SaveLogCfgClicked(), "SaveLogsCfg");
            // Select-all and unselect-all change every group's show flag, then refresh once for
            // the whole batch.
            _SelectAllCmd = new RelayCommand(param =>
            {
                foreach (var group in GroupIds)
                {
                    group.ShowProp = true;
                }
                Refresh();
            },
                "SelectAll");
            _UnselectAllCmd = new RelayCommand(param =>
            {
                foreach (var group in GroupIds)
                {
                    group.ShowProp = false;
                }
                Refresh();
            },
                "UnselectAll");

            // Set Configdata
            configData = AppConfigProvider<ConfigData>.GetConfigData;
            // Set visible Setting
            VisibleSetting = configData.AdvancedSettingsView;

            // Each command is enabled only in the state it leaves, so expand works only while
            // collapsed and collapse only while visible.
            Expandet = new RelayCommand(c => VisibleSetting = Visibility.Visible, c => VisibleSetting == Visibility.Collapsed, "Expand");
            Collapsed = new RelayCommand(c => VisibleSetting = Visibility.Collapsed, c => VisibleSetting == Visibility.Visible, "Collapse");
            // Add Window
            _Window = window;
            // No current item yet
            CurrentItemIdx = -1;

            // Has no effect when the field is already false, because the setter only acts on a
            // change.
            ReloadFromDeviceEnabled = false;
            // Computes count, start and end times, filter and colours for the records taken in the
            // snapshot above.
            OnLogRecordsAdded();

            // Assigning the stored format back to itself raises its change notification and
            // refreshes the view once all other state is set.
            TimestampFormatProp = _logsSettingsModel.TimestampFormat;
        }

        /// <summary>
        /// Can execute
        /// </summary>
        /// <returns></returns>
        private bool CanCmd()
        {
            // Both conditions are read each time WPF re-queries the command, so the read button
            // follows connection and processing state.
            return IsConnectedFunc() && !_logsRepository.IsProcessing();
        }

        /// <summary>
        /// Is Connected
        /// </summary>
        /// <returns></returns>
        private bool IsConnectedFunc()
        {
            return _lnMain.IsConnected;
        }

        /// <summary>
        /// Open logs
        /// </summary>
        public void OpenLogs()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Resources.OpenFileDialogLogsFilter;
            // ShowDialog returns a nullable bool; only an explicit true, meaning the user
            // confirmed, opens the file.
            if (dlg.ShowDialog() == true)
            {
                OpenLogs(dlg.FileName);
            }
        }

        /// <summary>
        /// Open logs from file
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenLogs(string fileName)
        {
            // Starts the busy indicator; the finally block below ends it on both success and
            // failure.
            _lnMain.AsyncFuncStart(Resources.LnLogsRepositoryOpeningBusyString);
            // Runs the file load on a worker thread and passes the caller's culture as task state,
            // so parsing and sorting there use the same culture as the UI thread.
            Task.Factory.StartNew((culture) =>
            {
                // Set same culture as calling thread, so sorting is equal.
                Thread.CurrentThread.CurrentCulture = (CultureInfo)culture;
                Thread.CurrentThread.CurrentUICulture = (CultureInfo)culture;

                try
                {
                    _logsRepository.LoadFromFile(fileName);
                    // Set only when loading did not throw; on failure the message goes to an error
                    // window and the flag keeps its old value.
                    LogsAreLoaded = true;
                }
                catch (Exception ex)
                {
                    ErrorWindow.ShowDialogStaticAsync(_Window, LnApp.AppName, ex.Message, "");
                }
                finally
                {
                    _lnMain.AsyncFuncDone();
                }
            }, Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>
        /// Save Logs
        /// </summary>
        public void SaveLogs()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = Resources.OpenFileDialogLogsFilter;
            if (dlg.ShowDialog() == true)
            {
                // Runs on the calling thread, unlike OpenLogs.
                _logsRepository.SaveToFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Disable Reloading
        /// </summary>
        public void DisableReloading()
        {
            // Stops the timer without changing _reloadFromDeviceEnabled, so EnableReloading can
            // restore the previous state.
            _logsRepository.timer.Stop();
        }

        /// <summary>
        /// Enable Reloading
        /// </summary>
        public void EnableReloading()
        {
            // Resumes the timer only if reloading was switched on, which pairs with
            // DisableReloading for temporary pauses.
            if (_reloadFromDeviceEnabled)
            {
                _logsRepository.timer.Start();
            }
        }

        /// <summary>
        /// Load Logs From Device
        /// </summary>
        private void LoadLogsFromDevice()
        {
            // The callback gets a success flag. LogsAreLoaded is set either way, and the command
            // re-query lets CanCmd re-enable the read button now that processing has finished.
            _logsRepository.LoadFromDevice(b =>
            {
                LogsAreLoaded = true;
                CommandManager.InvalidateRequerySuggested();
                if (!b)
                {
                    ErrorWindow.ShowDialogStaticAsync(_Window, LnApp.AppName, Resources.LogsViewErrorWhileDownloading, Resources.LogsViewErrorWhileDownloadingSugg);
                }
            });
        }

        /// <summary>
        /// Load Log Cfg Cmd
        /// </summary>
        private void LoadLogCfgClicked()
        {
            // Event handlers run synchronously, so Refresh below sees any settings the handlers
            // loaded.
            if(LogSaveLoadEvent != null)
            LogSaveLoadEvent(this,new LogCfgEventArgs()
            {
                action = LogConfigAction.Load
            });
            Refresh();
        }

        private void SaveLogCfgClicked()
        {
            // Saving changes nothing shown, so unlike loading no refresh follows.
            if(LogSaveLoadEvent != null)
            LogSaveLoadEvent(this, new LogCfgEventArgs()
            {
                action = LogConfigAction.Save
            });
        }


        #endregion

        #region Field Handling

        /// <summary>
        /// Called when field repository has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void infoRepoChanged(object sender, RepositoryResultEventArgs e)
        {
            // A failed repository change is ignored, and the current settings and group list stay
            // as they are.
            if (!e.Success)
            {
                return;
            }

            // Takes the repository's new settings object; the setters above read and write this
            // reference, so it must be replaced before notifications go out.
            _logsSettingsModel = _logsSettingsRepository.LogsSettings;
            CustomFormatProp = _logsSettingsModel.CustomFormat;
            // Group view models are rebuilt from the new settings while _levels is kept as it is.
            _groupIds.Clear();
            foreach (GroupIdItem item in _logsSettingsModel.GroupIds)
            {
                _groupIds.Add(new GroupIdItemViewModel(item, param => Refresh(), param => SettingColors()));
            }
            // The property values changed underneath their setters, so each bound property is
            // announced by hand to make the view read it again.
            OnPropertyChanged("CustomFormatProp");
            OnPropertyChanged("TimestampFormatProp");
            OnPropertyChanged("UseColorsProp");
            OnPropertyChanged("ShowTimeStampsProp");
            OnPropertyChanged("ShowLevelsProp");
            OnPropertyChanged("ShowGroupsProp");
            OnPropertyChanged("TimerRefreshRate");
            OnPropertyChanged("DefaultTextColorProp");
            OnPropertyChanged("TextSizeProp");
            OnPropertyChanged("AutoscrollLogsProp");
        }

        #endregion

        #region Internal View Methods

        /// <summary>
        /// Filter visual logs
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool FilterLogs(object item)
        {
            LnLogRecordViewModel model = item as LnLogRecordViewModel;

            if (model == null)
            {
                // Anything in the view that is not a record wrapper is hidden.
                return false;
            }
            // A record whose group is beyond the configured groups is always shown, without a
            // level check. Otherwise both its group and its level must be shown. For example, with
            // 3 groups a record of group 5 is visible, while one of group 1 needs both flags set.
            // The level value must be a valid index into Levels.
            return (model.GroupIdProp >= GroupIds.Count || GroupIds[(int)model.GroupIdProp].ShowProp && Levels[(int)model.LevelProp].ShowProp);
        }

        /// <summary>
        /// Get Background color
        /// </summary>
        /// <param name="levelProp"></param>
        /// <returns></returns>
        private Color GetBackColor(ELnLogLevel levelProp)
        {
            // With colours off, every level uses the shared default background from
            // LnLogsSettings.
            return UseColorsProp ? Levels[(int)levelProp].BackColorProp : LnLogsSettings._defaultBackColor;
        }

        /// <summary>
        /// Get Foreground color
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <returns>foreground color associated with given group id</returns>
        private Color SetForeColor(int groupId)
        {
            // Groups past the configured list are painted black, whether or not colours are on.
            if (groupId >= GroupIds.Count)
            {
                return Colors.Black;
            }
            if (UseColorsProp)
            {
                return GroupIds[groupId].ForeColorProp;
            }
            return LnLogsSettings.DeserializeColor(DefaultTextColor);
        }

        /// <summary>
        /// Set background colors
        /// </summary>
        private void SetColors()
        {
            // Walks the filtered view, so only visible records are recoloured; hidden records get
            // their colours the next time a refresh shows them.
            foreach (LnLogRecordViewModel log in Logs)
            {
                log.SetBackColor(GetBackColor(log.LevelProp));
            }
        }

        /// <summary>
        /// Set foreground colors
        /// </summary>
        private void SetForeColors()
        {
            foreach (LnLogRecordViewModel log in Logs)
            {
                log.SetForeColor(SetForeColor(log.GroupIdProp));
            }
        }

        /// <summary>
        /// Set Actual Counts
        /// </summary>
        private void SetActCount()
        {
            // Counts every loaded record, not just those the filter lets through.
            ActLogsCountProp = _logs.Count;
        }

        /// <summary>
        /// Set Actual Times
        /// </summary>
        private void SetActTimes()
        {
            // With no records both times become default(DateTime), which also resets the time
            // filters through the property setters.
            if (_logs.Count == 0)
            {
                ActLogsStartTimeProp = new DateTime();
                ActLogsEndTimeProp = new DateTime();
                return;
            }
            // Takes the first and last records of the list as start and end, which relies on the
            // list being in time order.
            ActLogsStartTimeProp = _logs[0].TimeProp;
            ActLogsEndTimeProp = _logs[_logs.Count - 1].TimeProp;
        }

        internal string GetGroupIdString(int idx)
        {
            // Returns null for an index past the configured group names instead of throwing.
            if (idx >= _logsSettingsRepository.LogsSettings._groupStrings.Length)
            {
                return null;
            }
            return _logsSettingsRepository.LogsSettings._groupStrings[idx];
        }

        #endregion

        #region View Extensions

        /// <summary>
        /// Refresh log entries
        /// </summary>
        private void Refresh()
        {
            // The filter must run before colouring, because the colour methods walk only the
            // records the refreshed view lets through.
            _logsView.Refresh();
            SettingColors();
        }
        
        /// <summary>
        /// Setting foreground and background colors for all log entries according to settings.
        /// </summary>
        private void SettingColors()
        {
            SetColors();
            SetForeColors();
        }

        // find controls
        /// <summary>
        /// find full text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="down"></param>
        /// <param name="isCaseSensitive"></param>
        private void FindFullText(string text, bool down, bool isCaseSensitive)
        {
            // One-based counter that is compared against the current index to skip records up to
            // and including the current one.
            int idxItem = 1;
            // reset _finding bool when last search text changed
            if (!text.Equals(_lastFounded))
                _finding = false;
            _lastFounded = text;
            // For case-insensitive search both the text and each message are upper-cased before
            // the substring test.
            string compareTxT1 = isCaseSensitive ? text : text.ToUpper(), compareTxt2;
            if (down)
            {
                // Ensure, that action wasn't skipped
                foreach (LnLogRecordViewModel item in Logs)
                {
                    // With CurrentItemIdx 3, records at positions 0 to 3 give counter values 1 to
                    // 4 and are skipped, so the first one tested is at position 4; with -1 the
                    // search starts at position 0.
                    if (idxItem++ > CurrentItemIdx + 1)
                    {
                        compareTxt2 = isCaseSensitive ? item.MessageProp : item.MessageProp.ToUpper();
                        if (compareTxt2.Contains(compareTxT1))
                        {
                            // Setting CurrentItem also updates CurrentItemIdx, so the next
                            // find-next continues after this match.
                            CurrentItem = item;
                            EnsureVisible((LnLogRecordViewModel)Logs.CurrentItem);
                            _finding = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                // create temporary list without collection changed exception
                List<LnLogRecordViewModel> selection = new List<LnLogRecordViewModel>();
                // The copy is counted while it is built; i ends up as the number of visible
                // records.
                int i = 0;
                foreach (LnLogRecordViewModel item in Logs)
                {
                    selection.Add(item);
                    i++;
                }
                // special cases for index
                if (CurrentItemIdx == -1)
                {
                    // A search upward with no current item starts at 0, finds nothing, and goes to
                    // NotFound with _finding set, which brings up the wrap-around prompt.
                    CurrentItemIdx = 0;
                    _finding = true;
                }
                // int.MaxValue marks a wrapped search upward; it becomes the record count so the
                // loop starts at the last record. For example, with 10 visible records the loop
                // checks positions 9 down to 0.
                CurrentItemIdx = CurrentItemIdx == int.MaxValue ? i : CurrentItemIdx;
                // Start Search
                for (int index = CurrentItemIdx - 1; index >= 0; index--)
                {
                    // Skips positions beyond the copied list, which can happen when CurrentItemIdx
                    // is larger than the number of visible records.
                    if (index >= selection.Count)
                    {
                        continue;
                    }
                    LnLogRecordViewModel item = selection[index];
                    compareTxt2 = isCaseSensitive ? item.MessageProp : item.MessageProp.ToUpper();
                    if (compareTxt2.Contains(compareTxT1))
                    {
                        CurrentItem = item;
                        EnsureVisible((LnLogRecordViewModel)Logs.CurrentItem);
                        _finding = true;
                        return;
                    }
                }
            }
            // Reached only when no record matched in the searched direction.
            NotFound();
        }

        // wasn't search started before?
        bool _finding;
        // last searched keyword
        string _lastFounded;

        /// <summary>
        /// create error/confirm window
        /// </summary>
        private void NotFound()
        {
            // _finding is false when nothing matched since the text last changed or since the last
            // wrap, so the user only gets a not-found message.
            if (!_finding)
            {
                ErrorWindow c = new ErrorWindow();
                c.ShowDialog(_Window, Resources.FindViewFind, String.Format(Resources.FindViewNotFound, _logsSettingsRepository.FindWindow.Text), Resources.FindViewNotFoundSolution);
            }
            else
            {
                // Cleared before asking, so a wrapped search that still finds nothing ends in the
                // not-found message instead of asking again.
                _finding = false;
                ConfirmWindow c = new ConfirmWindow();
                if (c.ShowDialog(_Window, Resources.FindViewFind, String.Format(Resources.FindViewContinue, _logsSettingsRepository.FindWindow.Text), "").Equals(true))
                {
                    // iterate through logs until item was founded
                    CurrentItemIdx = _logsSettingsRepository.FindWindow.Down ? -1 : int.MaxValue;
                    FindFullText(_logsSettingsRepository.FindWindow.Text, _logsSettingsRepository.FindWindow.Down, _logsSettingsRepository.FindWindow.IsCaseSensitive);
                }
            }
        }

        /// <summary>
        /// find next full text
        /// </summary>
        private void FindNextFullTextCmd()
        {
            // Does nothing until a search has found at least one match, and it reuses the text,
            // direction and case option stored from the find window.
            if (_finding)
                FindFullText(_logsSettingsRepository.FindWindow.Text, _logsSettingsRepository.FindWindow.Down, _logsSettingsRepository.FindWindow.IsCaseSensitive);
        }

        /// <summary>
        /// find full text
        /// </summary>
        private void FindFullTextCmd()
        {
            // The dialog is modal and owned by the main window; it calls FindFullText through the
            // given delegate with its text, direction and case option.
            _findView = new FindWindowView(_logsSettingsRepository.FindWindow, new Action<string,bool,bool>(FindFullText));
            _findView.Owner = _Window;
            _findView.ShowDialog();
        }

        #endregion

        #region LnLogsRepository events

        /// <summary>
        /// Clear logs
        /// </summary>
        private void ClearLogs()
        {
            // The cleared list makes count and times fall back to zero and default(DateTime), and
            // Refresh empties the visible view.
            _logs.Clear();
            SetActCount();
            SetActTimes();
            Refresh();
        }

        /// <summary>
        /// Called when new log entry is added to LnLogsRepository
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _logsRepository_LnLogRecordAdded(object sender, LnLogsAddedEventArgs e)
        {
            // NewLnLogs holds the whole repository list, not just the new records. Only the
            // entries past the current count are wrapped. For example, with 10 records shown and
            // 15 in the event, indices 10 to 14 are added. The view's list is changed on the UI
            // thread only, where the view enumerates it.
            // ReSharper disable once AccessToDisposedClosure
            _Window.Dispatcher.Invoke(DispatcherPriority.Send, (Action)(() =>
            {
                // Dispatcher.Invoke waits until the UI thread has run this block, so the
                // repository's thread is held until the new records are added and shown.
                for (int index = _logs.Count; index < e.NewLnLogs.Count; index++)
                {
                    _logs.Add(new LnLogRecordViewModel(e.NewLnLogs[index]));
                }
                OnLogRecordsAdded();
            }));
        }

        /// <summary>
        /// Called when log entries has been added to log repository. Updates count and times property.
        /// </summary>
        private void OnLogRecordsAdded()
        {
            SetActCount();
            SetActTimes();
            Refresh();
        }

        #endregion

        #region Override Functions

        /// <summary>
        /// Removes the repository event handlers
        /// </summary>
        protected override void OnDispose()
        {
            // remove event handler
            _logsRepository.LnLogRecordsAdded -= new EventHandler<LnLogsAddedEventArgs>(_logsRepository_LnLogRecordAdded);
            // New delegates built from the same target and method compare equal to the ones added
            // in the constructor, so these lines remove the original subscriptions.
            _logsRepository.LnLogRecordsCleared -= new EventHandler<EventArgs>(_logsRepository_LnLogRecordsCleared);
            _logsSettingsRepository.RepoChanged -= new EventHandler<RepositoryResultEventArgs>(infoRepoChanged);
            base.OnDispose();
        }

        /// <summary>
        /// Called when log repository has cleared all log entries.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _logsRepository_LnLogRecordsCleared(object sender, EventArgs e)
        {
            // ReSharper disable once AccessToDisposedClosure
            _Window.Dispatcher.Invoke(DispatcherPriority.Send, (Action)(() => ClearLogs()));
        }

        #endregion


        /// <summary>
        /// Holds the message from the last indexer call and is reset on each call, so Error
        /// reflects only the last queried property.
        /// </summary>
        string error;

        /// <summary>
        /// Error Implementation for IDataErrorInfo
        /// </summary>
        public string Error
        {
            get { return error; }
        }

        /// <summary>
        /// Error Implementation for IDataErrorInfo
        /// </summary>
        /// <param name="columnName">Column</param>
        /// <returns>Error message or null if no error</returns>
        public string this[string columnName]
        {
            get
            {
               error = null;
               switch (columnName)
               {
                   // Only the custom time format is validated; every other property name yields
                   // null.
                   case "CustomFormatProp":
                       if (invalidCustomFormat)
                       {
                           error = Resources.InvalidTimeFormat;
                       }

                       break;
               }

               return error;
            }
        }
    }
}
