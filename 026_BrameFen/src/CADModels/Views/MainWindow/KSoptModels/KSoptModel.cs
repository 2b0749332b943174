using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NetworkLines;
using CadPlugin.RenlaTro.Calculations;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using DTM.DTM.Views.ColorRangesModels;
using SewageUtilities.PipeLabels;

namespace BrameFen.CADModels.Views.MainWindow.KSoptModels
{
    // The editor window's model (written from its callers: KSoptController, KSoptView and the
    // pipe/shaft commands): the main path's rows, the connection paths of the selected row, what
    // is selected, and the label and line settings of the network.

    public enum MainSelection { None, Shaft, Pipe }
    public enum ShaftSelection { Main, Connection }
    public enum PipeSelection { Main, Connection, Input }
    public enum CurrentPathSelection { Main, Connection }

    /// <summary>
    /// One grid row: a shaft or a pipe of the network.
    /// </summary>
    public class SewageElementWrapper : Notify
    {
        public SewageElement Element { get; }

        public SewageElementWrapper(SewageElement element)
        {
            Element = element;
        }

        public string Name
        {
            get => Element.Name;
            set => OnPropertyChanged(() => Element.Name = value);
        }
    }

    /// <summary>
    /// One branch on a main path element: its start shaft and connection pipe, upstream first
    /// (shafts at even rows, as on the main path), ending at the main element.
    /// </summary>
    public class ConnectionInputPath
    {
        public SewageElement EndElement { get; }
        public IEnumerable<SewageElementWrapper> Elements { get; }
        public string Name => string.Join(" - ", Elements.Select(x => x.Name));

        public ConnectionInputPath(SewageElement endElement, IEnumerable<SewageElement> branch)
        {
            EndElement = endElement;
            Elements = branch.Reverse()
                .Select(x => x is Pipe ? new SewageElementWrappers.PipeConnectionWrapper(x, this) : new SewageElementWrapper(x))
                .ToList();
        }

        public override string ToString() => Name;
    }

    namespace SewageElementWrappers
    {
        public class PipeConnectionWrapper : SewageElementWrapper
        {
            public ConnectionInputPath Parent { get; }

            public PipeConnectionWrapper(SewageElement element, ConnectionInputPath parent) : base(element)
            {
                Parent = parent;
            }
        }
    }

    public class MainElementsModel : Notify
    {
        ObservableCollection<SewageElementWrapper> _elements = new ObservableCollection<SewageElementWrapper>();
        SewageElementWrapper _selected;

        public ObservableCollection<SewageElementWrapper> Elements { get => _elements; set => OnPropertyChanged(() => _elements = value); }
        public SewageElementWrapper SelectedElement { get => _selected; set => OnPropertyChanged(() => _selected = value); }
    }

    public class ConnectionElementsModel : Notify
    {
        List<ConnectionInputPath> _paths = new List<ConnectionInputPath>();
        ConnectionInputPath _path;
        SewageElementWrapper _selected;

        public List<ConnectionInputPath> ConnectionPaths { get => _paths; set => OnPropertyChanged(() => _paths = value); }
        public ConnectionInputPath SelectedConnectionPath { get => _path; set => OnPropertyChanged(() => _path = value); }
        public SewageElementWrapper SelectedConnectionElement { get => _selected; set => OnPropertyChanged(() => _selected = value); }
    }

    /// <summary>
    /// The editor's switches kept for the session: apply the shaft's SMP to the pipe heights at
    /// every change.
    /// </summary>
    public class ViewSettings
    {
        public static ViewSettings Instance { get; } = new ViewSettings();
        public bool RapInApply { get; set; }
        public bool RapOutApply { get; set; }
    }

    public class KSoptModel : Notify
    {
        readonly PathCalculation calculation;
        SewageNetwork network;

        public event Action<SewageElement> RedrawElement;
        public event Action RedrawAll;
        public event Action<SewageElement> RefreshSelection;
        public event Action LabelsChanged;

        public Commands Commands { get; private set; }
        public IEnumerable<NetworkData> AllNetworks { get; set; }
        public MainElementsModel MainElements { get; } = new MainElementsModel();
        public ConnectionElementsModel ConnectionElements { get; } = new ConnectionElementsModel();
        public CurrentPathSelection CurrentSelection { get; set; }
        public ShaftSelection CurrentShaft { get; set; }
        public PipeSelection CurrentPipe { get; set; }
        public int NumberOfLSections { get; set; }
        public bool TrackSelected { get; set; } = true;
        public bool ZoomSelected { get; set; }

        bool _isDrawing;
        /// <summary>
        /// True while a command works in the drawing; no other command may start then.
        /// </summary>
        public bool IsDrawing { get => _isDrawing; set => OnPropertyChanged(() => _isDrawing = value); }

        MainSelection _selected;
        /// <summary>
        /// Setting it (again) highlights the selected row's element in the drawing.
        /// </summary>
        public MainSelection SelectedElement
        {
            get => _selected;
            set
            {
                OnPropertyChanged(() => _selected = value);
                RefreshSelection?.Invoke(CurrentSelection == CurrentPathSelection.Main
                    ? MainElements.SelectedElement?.Element
                    : ConnectionElements.SelectedConnectionElement?.Element);
            }
        }

        bool _drawPipeLabel, _drawShaftLabel, _drawPipeConnectionLabel, _drawPipeConnectionAPLabel,
            _drawPipeConnectionStationLabel, _drawKSNeuBlocks, _drawConnStartShaftBlocks, _alignShaftDMPWithRoadAxis;
        LabelTextScale _labelScale, _labelConnectionScale;

        void label(Action a, string name)
        {
            OnPropertyChanged(a, name);
            LabelsChanged?.Invoke();
        }

        public bool DrawPipeLabel { get => _drawPipeLabel; set => label(() => _drawPipeLabel = value, nameof(DrawPipeLabel)); }
        public bool DrawShaftLabel { get => _drawShaftLabel; set => label(() => _drawShaftLabel = value, nameof(DrawShaftLabel)); }
        public bool DrawPipeConnectionLabel { get => _drawPipeConnectionLabel; set => label(() => _drawPipeConnectionLabel = value, nameof(DrawPipeConnectionLabel)); }
        public bool DrawPipeConnectionAPLabel { get => _drawPipeConnectionAPLabel; set => label(() => _drawPipeConnectionAPLabel = value, nameof(DrawPipeConnectionAPLabel)); }
        public bool DrawPipeConnectionStationLabel { get => _drawPipeConnectionStationLabel; set => label(() => _drawPipeConnectionStationLabel = value, nameof(DrawPipeConnectionStationLabel)); }
        public bool DrawKSNeuBlocks { get => _drawKSNeuBlocks; set => label(() => _drawKSNeuBlocks = value, nameof(DrawKSNeuBlocks)); }
        public bool DrawConnStartShaftBlocks { get => _drawConnStartShaftBlocks; set => label(() => _drawConnStartShaftBlocks = value, nameof(DrawConnStartShaftBlocks)); }
        public bool AlignShaftDMPWithRoadAxis { get => _alignShaftDMPWithRoadAxis; set => label(() => _alignShaftDMPWithRoadAxis = value, nameof(AlignShaftDMPWithRoadAxis)); }
        public LabelTextScale LabelScale { get => _labelScale; set => label(() => _labelScale = value, nameof(LabelScale)); }
        public LabelTextScale LabelConnectionScale { get => _labelConnectionScale; set => label(() => _labelConnectionScale = value, nameof(LabelConnectionScale)); }
        public NetworkLineSettings NetworkLine { get; } = new NetworkLineSettings();

        public KSoptModel(PathCalculation calc)
        {
            calculation = calc;
            NetworkLine.PropertyChanged += (s, e) => LabelsChanged?.Invoke();
        }

        public void Initialize(Commands commands, DrawingSettings settings, SewageNetwork network)
        {
            Commands = commands;
            this.network = network;
            _drawPipeLabel = settings.DrawPipeLabel;
            _drawShaftLabel = settings.DrawShaftLabel;
            _drawPipeConnectionLabel = settings.DrawConnectionPipeLabel;
            _drawPipeConnectionAPLabel = settings.DrawConnectionAPLabel;
            _drawPipeConnectionStationLabel = settings.DrawConnectionStationLabel;
            _labelScale = settings.LabelScale;
            _labelConnectionScale = settings.LabelConnectionScale;
            _drawKSNeuBlocks = settings.DrawKSNeuBlocks;
            _drawConnStartShaftBlocks = settings.DrawConnStartShaftBlocks;
            _alignShaftDMPWithRoadAxis = settings.AlignShaftDMPWithRoadAxis;
            NetworkLine.AssignFrom(settings.NetworkLine);
            RefreshMainElements();
        }

        /// <summary>
        /// Rebuilds the main path's rows, keeping the selected element selected while it exists.
        /// </summary>
        public void RefreshMainElements()
        {
            var selected = MainElements.SelectedElement?.Element;
            MainElements.Elements = new ObservableCollection<SewageElementWrapper>(
                network.GetMainPathElements().Select(x => new SewageElementWrapper(x)));
            MainElements.SelectedElement = MainElements.Elements.FirstOrDefault(x => x.Element == selected);
        }

        /// <summary>
        /// Recalculates the network's heights from the element on (from the start when null).
        /// </summary>
        public CalculationReport RecalculatePath(SewageElement start)
        {
            var report = calculation.Recalculation(network, start);
            OnPropertyChanged(null, nameof(MainElements));
            return report;
        }

        public void SetConnectionPathsForCurrentElement()
        {
            var el = MainElements.SelectedElement?.Element;
            ConnectionElements.ConnectionPaths = el == null
                ? new List<ConnectionInputPath>()
                : network.GetNonMainElements(el.Id).Select(x => new ConnectionInputPath(el, x)).ToList();
            ConnectionElements.SelectedConnectionPath = ConnectionElements.ConnectionPaths.FirstOrDefault();
        }

        /// <summary>
        /// After an edit of the selected main row: recalculate from it and redraw it.
        /// </summary>
        public void RefreshCurrent()
        {
            var el = MainElements.SelectedElement?.Element;
            if (el is Shaft s)
            {
                if (ViewSettings.Instance.RapInApply)
                    applySmpToRapIn(s);
                if (ViewSettings.Instance.RapOutApply)
                    applySmpToRapOut(s);
            }
            RecalculatePath(el);
            RedrawElement?.Invoke(el);
        }

        public void RefreshCurrentConnection()
        {
            var el = ConnectionElements.SelectedConnectionElement?.Element;
            RecalculatePath(ConnectionElements.SelectedConnectionPath?.EndElement);
            RedrawElement?.Invoke(el);
        }

        public void RefreshConnections()
        {
            var path = ConnectionElements.SelectedConnectionPath;
            SetConnectionPathsForCurrentElement();
            ConnectionElements.SelectedConnectionPath = ConnectionElements.ConnectionPaths
                .FirstOrDefault(x => x.EndElement == path?.EndElement && x.Name == path?.Name)
                ?? ConnectionElements.SelectedConnectionPath;
            RedrawAll?.Invoke();
        }

        /// <summary>
        /// The selected shaft's inflow height (RAP in) takes its SMP height.
        /// </summary>
        public void ApplySmpToRapIn()
        {
            if (MainElements.SelectedElement?.Element is Shaft s)
            {
                applySmpToRapIn(s);
                RecalculatePath(s);
                RedrawElement?.Invoke(s);
            }
        }

        public void ApplySmpToRapOut()
        {
            if (MainElements.SelectedElement?.Element is Shaft s)
            {
                applySmpToRapOut(s);
                RecalculatePath(s);
                RedrawElement?.Invoke(s);
            }
        }

        static void applySmpToRapIn(Shaft s) => s.PipeInHeight = s.CenterSMP.Z;
        static void applySmpToRapOut(Shaft s) => s.PipeOutHeight = s.CenterSMP.Z;
    }
}
