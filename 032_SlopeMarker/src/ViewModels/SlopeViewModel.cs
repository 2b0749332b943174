/*
 * Bindable state of the slope-marking view: the two selected polylines, calculation settings kept
 * in PathConfig, display options, and section view models built from a calculated Path.
 * InitializeCommands wires the commands to SlopeViewCommands and must run before SelectedSection
 * is set. Changing DrawFrom, HigherPolyline or DrawOnHeight0 clears any calculation, since those
 * settings shape the result. CreateMemento and LoadMemento carry the options between sessions, but
 * not the selection or the results.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using SlopeMarker.Markings.Models;
using SlopeMarker.ViewModels.Core;

namespace SlopeMarker.ViewModels
{
    internal class SlopeViewModel : Notify
    {
        #region Fields
        private bool arePolylinesSelected;
        private SelectedPolylineModel selectedLeft;
        private SelectedPolylineModel selectedRight;
        private SlopeViewCommands commands;
        private double lineDistance;
        private SideViewModel drawFrom;
        private SideViewModel higherPolyline;
        private bool is2d;
        private List<SectionViewModel> sections;
        private bool autoFocus;
        private SectionViewModel selectedSection;
        private bool drawOnHeight0;
        private bool highlightSelected;
        private bool lockSelectedPolyline;
        private bool cutFillDraw;
        #endregion

        #region Commands
        public ICommand SelectPolylines { get; private set; }
        public ICommand FocusPolyline { get; private set; }

        public ICommand CommandCalculate { get; private set; }
        public ICommand CommandInvert { get; private set; }
        public ICommand CommandFocusSection { get; private set; }
        public ICommand CommandClearSections { get; private set; }
        public ICommand CommandApply { get; private set; }
        //Don't forget to clear memory from polyline managed objects on close.
        public ICommand CommandClose { get; private set; }
        public ICommand CommandAdjustView { get; private set; }
        #endregion

        #region Properties
        public bool ArePolylinesSelected
        {
            get => arePolylinesSelected;
            private set => OnPropertyChanged(() => arePolylinesSelected = value, nameof(ArePolylinesSelected));
        }
        public SelectedPolylineModel SelectedLeft
        {
            get => selectedLeft;
            private set => OnPropertyChanged(() => selectedLeft = value, nameof(SelectedLeft));
        }
        public SelectedPolylineModel SelectedRight
        {
            get => selectedRight;
            private set => OnPropertyChanged(() => selectedRight = value, nameof(SelectedRight));
        }
        /// <summary>
        /// Non-positive steps become 0.1, so -2 and 0 both store 0.1, and 0.5 stays 0.5.
        /// </summary>
        public double LineDistance
        {
            get => CalculationConfig.LineStep;
            set
            {
                OnPropertyChanged(() =>
                            CalculationConfig.LineStep = value > 0 ? value : 0.1, nameof(LineDistance));
            }
        }
        /// <summary>
        /// Values above 1 become 1 and negative ones become 0.1, while 0 is kept. For example, 1.5
        /// gives 1, -0.3 gives 0.1 and 0.5 stays 0.5.
        /// </summary>
        public double LineScale
        {
            get => CalculationConfig.ShortLineWidthScale;
            set => OnPropertyChanged(() =>
                    CalculationConfig.ShortLineWidthScale = value > 1 ? 1 : value < 0 ? 0.1 : value, nameof(LineScale));
        }
        /// <summary>
        /// Clears sections after notifying; before InitializeCommands the reset does nothing
        /// because commands is null.
        /// </summary>
        public SideViewModel DrawFrom
        {
            get => drawFrom;
            set
            {
                OnPropertyChanged(() => drawFrom = value, nameof(DrawFrom));
                ResetSections();
            }
        }
        public SideViewModel HigherPolyline
        {
            get => higherPolyline;
            set
            {
                OnPropertyChanged(() => higherPolyline = value, nameof(HigherPolyline));
                ResetSections();
            }
        }
        public bool DrawOnHeight0
        {
            get => drawOnHeight0;
            set
            {
                OnPropertyChanged(() => drawOnHeight0 = value, nameof(DrawOnHeight0));
                ResetSections();
            }
        }
        public bool AutoFocus
        {
            get => autoFocus;
            set => OnPropertyChanged(() => autoFocus = value, nameof(AutoFocus));
        }
        public bool Is2d
        {
            get => is2d;
            set => OnPropertyChanged(() => is2d = value, nameof(Is2d));
        }
        /// <summary>
        /// Set on calculate command
        /// </summary>
        public Path Source { get; set; }
        public PathConfig CalculationConfig { get; private set; }
        /// <summary>
        /// IsCalculated is derived from Sections, so it is notified with every assignment.
        /// </summary>
        public List<SectionViewModel> Sections
        {
            get => sections;
            private set
            {
                OnPropertyChanged(() => sections = value, nameof(Sections));
                OnPropertyChanged(nameof(IsCalculated));
            }
        }
        /// <summary>
        /// Calls into commands directly, so InitializeCommands must have run before this setter is
        /// used.
        /// </summary>
        public SectionViewModel SelectedSection
        {
            get => selectedSection;
            set
            {
                OnPropertyChanged(() => selectedSection = value, nameof(SelectedSection));
                commands.ExecuteSectionChanged();
            }
        }
        public string LineLayer
        {
            get => CalculationConfig.LayerShortLine;
            set
            {
                OnPropertyChanged(() => CalculationConfig.LayerShortLine = value, nameof(LineLayer));
            }
        }
        /// <summary>
        /// Translates the config's side into the shared side entries; any value other than Left
        /// reads as Right.
        /// </summary>
        public SideViewModel ReferentSide
        {
            get => CalculationConfig.ReferentSide == PathSectionSide.Left ? SourceSideElements.Left : SourceSideElements.Right;
            set
            {
                CalculationConfig.ReferentSide = value.Side;
                OnPropertyChanged(nameof(ReferentSide));
            }
        }
        /// <summary>
        /// True only when Sections is non-null and holds at least one section.
        /// </summary>
        public bool IsCalculated => Sections?.Any() == true;
        public bool HighlightSelected
        {
            get => highlightSelected;
            set => OnPropertyChanged(() => highlightSelected = value, nameof(HighlightSelected));
        }
        public bool LockSelectedPolyline
        {
            get => lockSelectedPolyline;
            set => OnPropertyChanged(() => lockSelectedPolyline = value, nameof(LockSelectedPolyline));
        }
        public bool CutFillDraw
        {
            get => cutFillDraw;
            set => OnPropertyChanged(() => cutFillDraw = value, nameof(CutFillDraw));
        }
        #endregion

        #region Constructors
        public SlopeViewModel() : this((PathConfig)null)
        {
        }
        /// <summary>
        /// The assignments here raise notifications but clear nothing, since commands are not yet
        /// set.
        /// </summary>
        public SlopeViewModel(PathConfig config)
        {
            this.CalculationConfig = config;
            DrawFrom = SourceSideElements.Left;
            HigherPolyline = null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Captures only the display options, not the selection, the config or the sections.
        /// </summary>
        public SlopeViewModelMemento CreateMemento()
        {
            return new SlopeViewModelMemento
            {
                DrawFrom = DrawFrom,
                HigherPolyline = HigherPolyline,
                DrawOnHeight0 = DrawOnHeight0,
                AutoFocus = AutoFocus,
                HighlightSelected = HighlightSelected,
                CutFillDraw = CutFillDraw
            };
        }

        /// <summary>
        /// Each setter runs as usual, so loading after InitializeCommands clears any calculation.
        /// </summary>
        public void LoadMemento(SlopeViewModelMemento m)
        {
            DrawFrom = m.DrawFrom;
            HigherPolyline = m.HigherPolyline;
            DrawOnHeight0 = m.DrawOnHeight0;
            AutoFocus = m.AutoFocus;
            HighlightSelected = m.HighlightSelected;
            CutFillDraw = m.CutFillDraw;
        }

        private void ResetSections() => commands?.ExecuteClearSections();

        public void InitializeCommands(SlopeViewCommands commands)
        {
            this.commands = commands;
            SelectPolylines = new RelayCommand(commands.ExecuteSelectPolylines);
            FocusPolyline = new RelayCommand<SelectedPolylineModel>(commands.ExecuteFocusPolyline);
            CommandCalculate = new RelayCommand(commands.ExecuteCalculate);
            CommandInvert = new RelayCommand<SectionViewModel>(commands.ExecuteToggleSectionSide);
            CommandFocusSection = new RelayCommand<SectionViewModel>(commands.ExecuteFocusSection);
            CommandClearSections = new RelayCommand(commands.ExecuteClearSections);
            CommandApply = new RelayCommand(commands.ExecuteApply);
            CommandClose = new RelayCommand(commands.ExecuteClose);
            CommandAdjustView = new RelayCommand(commands.ExecuteAdjustView);
        }

        /// <summary>
        /// For 2D input the left side becomes the default higher polyline and for 3D none;
        /// assigning it also clears existing sections.
        /// </summary>
        public void SetSelectedPolylines(SelectedPolylineModel left, SelectedPolylineModel right, bool is2d)
        {
            SelectedLeft = left;
            SelectedRight = right;

            ArePolylinesSelected = true;
            Is2d = is2d;
            if (is2d)
                HigherPolyline = SourceSideElements.Left;
            else
                HigherPolyline = null;
        }

        /// <summary>
        /// Writes the is2d field directly, so no change is raised for Is2d.
        /// </summary>
        public void ClearSelectedPolylines()
        {
            SelectedLeft = null;
            SelectedRight = null;
            ArePolylinesSelected = false;
            is2d = false;
        }

        /// <summary>
        /// Wraps each path section in its own view model; null or no argument clears the list and
        /// with it IsCalculated.
        /// </summary>
        public void SetPath(Path path = null)
        {
            Source = path;
            if (Source != null)
            {
                var section = new List<SectionViewModel>();
                foreach (var s in path.Sections)
                {
                    section.Add(new SectionViewModel(s));
                }
                Sections = section;
            }
            else
                Sections = null;
        }
        #endregion

        /// <summary>
        /// Closing runs the same keep-or-discard flow as the close command.
        /// </summary>
        public void Closing()
        {
            commands.ExecuteClose();
        }
    }
}
