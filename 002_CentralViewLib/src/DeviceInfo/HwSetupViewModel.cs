/*
 * View model for the hardware setup page: it mirrors the hardware blocks held by HwSetupRepository
 * into a bindable collection and lets the user show or hide block descriptions per unit type. It
 * also offers zoom, text and schema printing, a refresh from the device, and turning actual-setup
 * checking on or off. The repository drives the flow: its RepoChanged event rebuilds HwBlocks and
 * then reapplies every checkbox state through UpdateView. Its CheckingActualHwStateActiveChanged
 * event makes the start/end commands re-query whether they can run. The checkbox fields are the
 * single source of visibility state, so new blocks get it only through UpdateView.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using SharedStrings;
using CentralViewModelLib.DeviceInfo;
using AppLib;
using CentralModelLib.Repository;
using Utils = AppLib.Utils;
using AppLib.ModalDialogs;
using System.Xml;

namespace CentralViewLib.DeviceInfo
{
    public class HwSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled only by OnHwSetupChanged, which clears it and copies repo.HwBlocks, so the view
        /// always shows the repository's latest successful load.
        /// </summary>
        public ObservableCollection<HwBlocksViewModelBase> HwBlocks { get; private set; }
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }

        /// <summary>
        /// Read straight from the repository on each access; OnHwSetupChanged raises its change
        /// notification because the repository gives no notification of its own here.
        /// </summary>
        public XmlDocument Document { get { return repo.Document; } }

        #region Commands

        public SynchCommand RefreshCmd { get; private set; }
        public ICommand PrintHwTextCmd { get; private set; }
        public ICommand PrintHwSchemaCmd { get; private set; }
        public ICommand ZoomInCmd { get; private set; }
        public ICommand ZoomOutCmd { get; private set; }
        public ICommand StartCheckingActualSetupCmd { get; private set; }
        public ICommand EndCheckingActualSetupCmd { get; private set; }
        #endregion

        /// <summary>
        /// Bindings learn of changes through repo_CheckingActualHwStateActiveChanged, which raises
        /// this property's name.
        /// </summary>
        public bool IsCheckingActualHwStateActive { get { return repo.CheckingActualHwStateActive; } }    

        private double scale = 1.0d;
        public double Scale
        {
            get
            {
                return scale;
            }
            private set
            {
                // The equality test uses the unclamped value, so a request beyond the limits still
                // passes it and is then clamped.
                if (scale == value)
                {
                    return; 
                }
                // Clamps to [SCALE_MIN, SCALE_MAX]; e.g. 2.95 + SCALE_STEP = 3.05 is stored as
                // 3.0.
                scale = Math.Max(SCALE_MIN, Math.Min(SCALE_MAX, value));

                OnPropertyChanged("Scale");
            }
        }
        #region Units picker

        /// <summary>
        /// Selects which helper setDescriptionVisibilityForUnit uses; only AudioUnit also filters
        /// by AudioUnitType.
        /// </summary>
        public enum UnitType
        {
            CentralUnit     = 0,
            Splitter        = 1,
            AudioUnit       = 2,
            IOModule        = 3,
            Unknown         = 4
         }

        /// <summary>
        /// Master checkbox: setting it pushes the same value through every individual setter, so
        /// each one applies its own visibility and raises its own notification.
        /// </summary>
        bool allUnitChecked; public bool AllUnitChecked 
        {
            get { return allUnitChecked; }
            set
            {
                if (allUnitChecked != value)
                {
                    allUnitChecked = value;
                    CentralUnitChecked = value;
                    SplitterUnitChecked = value;
                    IOModuleChecked = value;
                    MachineRoomUnitChecked = value;
                    ShaftUnitChecked = value;
                    CompactUnitChecked = value;
                    FiremanUnitChecked = value;
                    IntercomUnitChecked = value;
                    CarUnitChecked = value;
                    CameraUnitChecked = value;
                    OnPropertyChanged("AllUnitChecked");
                }
            }
        }
        /// <summary>
        /// Each unit setter below changes visibility on the blocks present now; blocks loaded later
        /// get it from UpdateView, which reads these same fields.
        /// </summary>
        bool centralUnitChecked; public bool CentralUnitChecked
        {
            get { return centralUnitChecked; }
            set
            {
                if (centralUnitChecked != value)
                {
                    centralUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.CentralUnit, AudioUnitType.Miscellaneous, value);
                    OnPropertyChanged("CentralUnitChecked");
                }
            }
        }
        bool splitterUnitChecked; public bool SplitterUnitChecked
        {
            get { return splitterUnitChecked; }
            set
            {
                if (splitterUnitChecked != value)
                {
                    splitterUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.Splitter, AudioUnitType.Miscellaneous, value);
                    OnPropertyChanged("SplitterUnitChecked");
                }
            }
        }
        bool iomoduleChecked; public bool IOModuleChecked
        {
            get { return iomoduleChecked; }
            set
            {
                if (iomoduleChecked != value)
                {
                    iomoduleChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.IOModule, AudioUnitType.Miscellaneous, value);
                    OnPropertyChanged("IOModuleChecked");
                }
            }
        }
        bool machineRoomUnitChecked; public bool MachineRoomUnitChecked
        {
            get { return machineRoomUnitChecked; }
            set
            {
                if (machineRoomUnitChecked != value)
                {
                    machineRoomUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.MachineRoom, value);
                    OnPropertyChanged("MachineRoomUnitChecked");
                }
            }
        }
        /// <summary>
        /// One checkbox covers two audio unit types, Shaft and Special; UpdateView keeps the same
        /// pairing.
        /// </summary>
        bool shaftUnitChecked; public bool ShaftUnitChecked
        {
            get { return shaftUnitChecked; }
            set
            {
                if (shaftUnitChecked != value)
                {
                    shaftUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Shaft, value);
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Special, value);
                    OnPropertyChanged("ShaftUnitChecked");
                }
            }
        }
        bool compactUnitChecked; public bool CompactUnitChecked
        {
            get { return compactUnitChecked; }
            set
            {
                if (compactUnitChecked != value)
                {
                    compactUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Compact, value);
                    OnPropertyChanged("CompactUnitChecked");
                }
            }
        }
        /// <summary>
        /// Covers both fireman types, cabin and elevator.
        /// </summary>
        bool firemanUnitChecked; public bool FiremanUnitChecked
        {
            get { return firemanUnitChecked; }
            set
            {
                if (firemanUnitChecked != value)
                {
                    firemanUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanCabin, value);
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanElevator, value);
                    OnPropertyChanged("FiremanUnitChecked");
                }
            }
        }
        bool intercomUnitChecked; public bool IntercomUnitChecked
        {
            get { return intercomUnitChecked; }
            set
            {
                if (intercomUnitChecked != value)
                {
                    intercomUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Intercom, value);
                    OnPropertyChanged("IntercomUnitChecked");
                }
            }
        }
        bool carUnitChecked; public bool CarUnitChecked
        {
            get { return carUnitChecked; }
            set
            {
                if (carUnitChecked != value)
                {
                    carUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Car, value);
                    OnPropertyChanged("CarUnitChecked");
                }
            }
        }
        bool cameraUnitChecked; public bool CameraUnitChecked
        {
            get { return cameraUnitChecked; }
            set
            {
                if (cameraUnitChecked != value)
                {
                    cameraUnitChecked = value;
                    setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Camera, value);
                    OnPropertyChanged("CameraUnitChecked");
                }
            }
        }

        #endregion

        private readonly HwSetupRepository repo;
        private readonly DeviceInfoRepository devInfoRepo;
        private readonly LnMain lnMain;
        /// <summary>
        /// Owner window for the confirm and error dialogs.
        /// </summary>
        private readonly Window window;

        /// <summary>
        /// Set from outside; printSchema sizes the printed schema from it.
        /// </summary>
        public Size SizeVisual { get; set; }

        public HwSetupViewModel(Window window, HwSetupRepository repo, DeviceInfoRepository devInfoRepo, LnMain lnMain, bool loadFromDevice = false)
        {
            HwBlocks = new ObservableCollection<HwBlocksViewModelBase>();
            ContextMenuItems = new ObservableCollection<ContextMenuItem>();

            this.repo = repo;
            this.repo.RepoChanged += OnHwSetupChanged;
            this.repo.CheckingActualHwStateActiveChanged += new Action(repo_CheckingActualHwStateActiveChanged);

            this.devInfoRepo = devInfoRepo;
            this.lnMain = lnMain;
            this.window = window;

            PrintHwTextCmd = new RelayCommand(param => printTxt(), "PrintHwText");
            PrintHwSchemaCmd = new RelayCommand(param => printSchema(), "PrintHwSchema");

            // Resets the repository and reloads from the device, passing a delegate that calls
            // RefreshCmd.Reset. It may run only when there is no LnMain or it reports a
            // connection.
            RefreshCmd = new SynchCommand(param =>
                {
                    repo.Reset();
                    repo.LoadFromDevice(delegate { RefreshCmd.Reset(); });
                },
                param => lnMain == null || lnMain.IsConnected,
                "Refresh");                                             
            // Zoom commands step Scale by 0.1 and are disabled once the matching limit is reached.
            ZoomInCmd = new RelayCommand(p => Scale += SCALE_STEP,
                p => Scale < SCALE_MAX, "ZoomIn");
            ZoomOutCmd = new RelayCommand(p => Scale -= SCALE_STEP,
                p => Scale > SCALE_MIN, "ZoomOut");


            // SetCheckingActualSetup can fail at two points: it returns false right away, or it
            // later reports false to the callback. Either way the error dialog is shown. On
            // success the setup is refreshed to show the new state.
            StartCheckingActualSetupCmd = new RelayCommand(p =>
                {
                    if (!repo.SetCheckingActualSetup(true, x =>
                    {
                        if (!x)
                        {
                            CheckingActualSetupShowError();
                            return;
                        }
                        RefreshCmd.Execute(null);
                    }))
                        CheckingActualSetupShowError();
                },
                (a =>
                 devInfoRepo.DeviceInfo.FwVersion.app_version_major >= 2 &&
                 !(devInfoRepo.DeviceInfo.FwVersion.rel_version_branch_num < 5) && !repo.CheckingActualHwStateActive), "StartCheckingActualSetupCmd");

            EndCheckingActualSetupCmd = new RelayCommand(p =>
                {
                    if (!repo.SetCheckingActualSetup(false, x =>
                    {
                        if (!x)
                        {
                            CheckingActualSetupShowError();
                            return;
                        }
                        RefreshCmd.Execute(null);
                    }))
                        CheckingActualSetupShowError();
                },
                (x =>
                 devInfoRepo.DeviceInfo.FwVersion.app_version_major >= 2 &&
                 devInfoRepo.DeviceInfo.FwVersion.rel_version_branch_num >= 5 && repo.CheckingActualHwStateActive), "EndCheckingActualSetupCmd");

            // An initial load reports its result straight to OnHwSetupChanged, which fills
            // HwBlocks on success.
            if (loadFromDevice)
                repo.LoadFromDevice(OnHwSetupChanged);
        }

        void printTxt()
        {
            var builder = new StringBuilder();
            // Renders the repository's XML as indented text and prints it under a title carrying
            // the device serial number, at size 12.
            printRecur(Document.DocumentElement, 0, builder);
            Utils.PrintText(builder.ToString(), Resources.HwSetupForCu + ' ' + devInfoRepo.DeviceInfo.SerialNumber, Resources.HwSetup, 12);
        }

        /// <summary>
        /// Writes one element and its subtree as XML-like text, with four spaces of indent per
        /// depth level; at depth 2 a line starts with 8 spaces. Empty elements become one
        /// self-closing line; others get an opening line, then each child one level deeper, then a
        /// closing tag at the same indent.
        /// </summary>
        void printRecur(XmlElement elem, int depth, StringBuilder builder)
        {
            for (int i = 0; i < depth; ++i)
                builder.Append("    ");
            builder.Append('<').Append(elem.Name);
            foreach (XmlAttribute attr in elem.Attributes)
                builder.Append(string.Format(" {0}=\"{1}\"", attr.Name, attr.Value));
            if (elem.IsEmpty)
                builder.AppendLine(" />");
            else
            {
                builder.AppendLine(">");
                foreach (XmlElement child in elem.ChildNodes)
                    printRecur(child, depth + 1, builder);
                for (int i = 0; i < depth; ++i)
                    builder.Append("    ");
                builder.AppendLine(string.Format("</{0}>", elem.Name));
            }
        }

        void printSchema()
        {
            // Asks whether to fit the schema to the page; only a true result fits it, while false
            // or any other result prints at normal size.
            var confWin = new ConfirmWindow { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            // The printed viewer shares the live HwBlocks collection and takes its size from
            // SizeVisual.
            var scheme = new DevInfoSchemeViewer
            {
                HwBlocks = HwBlocks,
                Width = SizeVisual.Width,
                Height = SizeVisual.Height
            };
            if (confWin.ShowDialog(window, Resources.FitToPageHead, Resources.FitToPageBody, String.Empty).Equals(true))
                Utils.PrintVisualFitToPage(scheme, Resources.HwSetupForCu + ' ' + devInfoRepo.DeviceInfo.SerialNumber);
            else
                Utils.PrintVisual(scheme, Resources.HwSetupForCu + ' ' + devInfoRepo.DeviceInfo.SerialNumber);
        }

        /// <summary>
        /// Subscriber to after HwSetup change event.<br />
        /// Creates new HwBlockViewModels according to hwSetup.
        /// </summary>
        void OnHwSetupChanged(object sender, RepositoryResultEventArgs e)
        {
            // A failed load leaves the current blocks and visibility as they were.
            if (e.Success)
            {
                HwBlocks.Clear();
                foreach (var block in repo.HwBlocks)
                    HwBlocks.Add(block);

                // The new block objects do not carry the checkbox states, so UpdateView applies
                // them again after the copy.
                UpdateView();
                OnPropertyChanged("Document");
            }
        }

        void repo_CheckingActualHwStateActiveChanged()
        {
            // Makes WPF re-query CanExecute, so the start and end checking commands enable or
            // disable at once.
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged("IsCheckingActualHwStateActive");
        }

        private void CheckingActualSetupShowError()
        {
            ErrorWindow.ShowDialogStatic(window, LnApp.AppName, Resources.HwSetupViewModelStartCheckingError, Resources.HwSetupViewModelStartCheckingErrorSugg);
        }

        /// <summary>
        /// Reapplies every checkbox field to all current blocks, using the same type pairs as the
        /// individual setters.
        /// </summary>
        public void UpdateView()
        {
            setDescriptionVisibilityForUnit(UnitType.CentralUnit, AudioUnitType.Miscellaneous, centralUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.Splitter, AudioUnitType.Miscellaneous, splitterUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.IOModule, AudioUnitType.Miscellaneous, iomoduleChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.MachineRoom, machineRoomUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Shaft, shaftUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Special, shaftUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Compact, compactUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanCabin, firemanUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.FiremanElevator, firemanUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Intercom, intercomUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Car, carUnitChecked);
            setDescriptionVisibilityForUnit(UnitType.AudioUnit, AudioUnitType.Camera, cameraUnitChecked);
        }

        /// <summary>
        /// Visits every block and casts it to the helper's type with as. Blocks of other types
        /// become null, which the helpers skip, so only matching blocks change; Unknown matches no
        /// case and does nothing.
        /// </summary>
        void setDescriptionVisibilityForUnit(UnitType unitType, AudioUnitType audioUnitType, bool visible)
        {
            for (int i = 0; i < HwBlocks.Count; i++)
            {
                switch (unitType)
                {
                    case UnitType.AudioUnit:
                        setAudioUnitDescriptionVisibility(HwBlocks[i] as AudioUnitViewModel, audioUnitType, visible);
                        break;
                    case UnitType.CentralUnit:
                        setCentralUnitDescriptionVisibility(HwBlocks[i] as CentralUnitViewModel, visible);
                        break;
                    case UnitType.Splitter:
                        setSplitterDescriptionVisibility(HwBlocks[i] as SplitterViewModel, visible);
                        break;
                    case UnitType.IOModule:
                        setIOModuleDescriptionVisibility(HwBlocks[i] as IOModuleViewModel, visible);
                        break;
                }  
            }
        }

        /// <summary>
        /// Sets visibility only when the audio unit's Type equals the requested type.
        /// </summary>
        void setAudioUnitDescriptionVisibility(AudioUnitViewModel unit, AudioUnitType type, bool visible)
        {
            if (unit == null)
                return;
            if (unit.Type == type)
            {
                unit.DescriptionVisible = visible;
            }
        }
        void setCentralUnitDescriptionVisibility(CentralUnitViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }
        void setSplitterDescriptionVisibility(SplitterViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }
        void setIOModuleDescriptionVisibility(IOModuleViewModel unit, bool visible)
        {
            if (unit == null)
                return;
            unit.DescriptionVisible = visible;
        }


        /// <summary>
        /// Scale limits shared by the setter and the zoom commands' can-execute checks.
        /// </summary>
        public const double SCALE_STEP = 0.1;
        public const double SCALE_MIN  = 0.1;  
        public const double SCALE_MAX  = 3.0;
    }
}
