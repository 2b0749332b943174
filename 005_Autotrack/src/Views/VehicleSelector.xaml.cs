/*
 * Code-behind for the vehicle selector window, which turns button and menu clicks into
 * parameterless events for a subscriber to handle. The window itself only deals with keyboard
 * shortcuts, focus, scrolling, border size and expanding list items. It writes the fill type into
 * the VehicleSelectorModel held in DataContext. It keeps the vehicle list's inner ScrollViewer,
 * found once in the constructor, so duplicated vehicles can be scrolled into view. CommitChanges
 * makes text still being edited reach the model before a subscriber reads it.
 */
using Autotrack.Models;
using Autotrack.Views.TracePointModels;
using Autotrack.Views.VehicleSelectorView.Models;
using Ninject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for VehicleSelector.xaml
    /// </summary>
    public partial class VehicleSelector : RibbonWindow
    {
        /// <summary>
        /// Wrapper of the list item that was last under the mouse; vehicleList_MouseMove sets it
        /// and expander_Click toggles it.
        /// </summary>
        private VehicleSelectorModel.ComplexBuilderWrapper hoveredItem = null;
        private ScrollViewer vehicleListScrollViewer = null;


        public event Action AddNewComplexVehicle;
        public event Action DuplicateSelectedCVehicle;
        public event Action DeleteSelectedCVehicle;
        public event Action DeleteAllCVehicle;
        public event Action VehicleDimensionValueChanged;


        public event Action ImportVehicles;
        public event Action ExportVehicles;
        public event Action ResetDefaultVehicles;
        public event Action LoadStandard2001;


        public event Action Start;
        public event Action PreviewVehicle;
        
        public event Action ProfileVehicle;

        public VehicleSelector()
        {
            InitializeComponent();

            Loaded += VehicleSelector_Loaded;
            vehicleListScrollViewer = (ScrollViewer)GetDescendantByType(vehicleList, typeof(ScrollViewer));
        }

        public void CommitChanges()
        {
            // Moving keyboard focus to nameText and back makes the focused TextBox lose focus
            // once. That pushes a binding that updates on LostFocus, the WPF default for
            // TextBox.Text, to its source.
            if (!(Keyboard.FocusedElement is TextBox t))
                return;
            nameText.Focus();
            t.Focus();
        }

        private void VehicleSelector_Loaded(object sender, RoutedEventArgs e)
        {
            GlobalSettings settings = myPlugin.DI.Get<GlobalSettings>();
            settings.ColorSettings.Initialize();
        }

        private void vehicleNameChanged(object sender, TextChangedEventArgs e)
        {
            

        }

        /// <summary>
        /// Runs on every key press in the top TextBoxes and selects the whole text of the focused
        /// box when Ctrl+A is pressed.
        /// </summary>
        private void textBox_SelectAll(object sender, KeyEventArgs e)
        {
            bool isControlKeyDown = e.KeyboardDevice.Modifiers == ModifierKeys.Control;
            if (!isControlKeyDown || e.Key != Key.A)
            {
                return;
            }
            if (!(Keyboard.FocusedElement is TextBox text))
                return;
            text.SelectAll();
        }

        private void controlDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift combinations are not swallowed;
            // any key pressed with Ctrl alone is marked handled.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                e.Handled = true;
        }

        private void AddNewComplexVehicle_Click(object sender, RoutedEventArgs e)
        {
            AddNewComplexVehicle?.Invoke();
        }

        private void DuplicateSelectedComplex_Click(object sender, RoutedEventArgs e)
        {
            DuplicateSelectedCVehicle?.Invoke();
            VehicleSelectorModel model = (VehicleSelectorModel)DataContext;
            // The subscriber runs synchronously, and the controller appends the copy at the end of
            // the list, so scrolling to the end brings it into view.
            vehicleListScrollViewer.ScrollToEnd();
        }
        /// <summary>
        /// Depth-first search that returns the first visual whose runtime type equals type exactly,
        /// or null; subclasses do not match. ApplyTemplate is called on each FrameworkElement so
        /// that template-generated children are in the visual tree before they are counted.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
                return null;
            if (element.GetType() == type)
                return element;
            Visual result = null;
            (element as FrameworkElement)?.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var visual = VisualTreeHelper.GetChild(element, i) as Visual;
                result = GetDescendantByType(visual, type);
                if (result != null)
                    break;
            }
            return result;


        }
        private void DeleteSelectedComplex_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCVehicle?.Invoke();
        }

        private void DeleteAllComplex_Click(object sender, RoutedEventArgs e)
        {
            DeleteAllCVehicle?.Invoke();
        }

        private void startVehicle_Click(object sender, RoutedEventArgs e)
        {
            Start?.Invoke();
        }

        private void layerName_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Tab, LineFeed, Space and Help are marked handled so later handlers in the route
                // skip them; every other key passes through unchanged.
                case Key.Tab:
                case Key.LineFeed:
                case Key.Space:
                case Key.Help:


                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void previewVehicle_Click(object sender, RoutedEventArgs e)
        {
            PreviewVehicle?.Invoke();
        }

        private void vehicleDimensionChanged(object sender, RoutedEventArgs e)
        {
            // TotalLength is computed on read and notified only when the selection changes, so
            // after a dimension edit the label's Content binding is re-read by hand.
            totalLength.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
        }

        private void edit_Templates(object sender, RoutedEventArgs e)
        {


            new EditBuilderWindow().ShowDialog();
        }

        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A maximized window gets an 8-unit border on the left, right and bottom and none on
            // top; any other state has no border.
            if (WindowState == WindowState.Maximized)
            {
                BorderThickness = new Thickness(8, 0, 8, 8);
            }
            else
            {
                BorderThickness = new Thickness(0);
            }
        }

        private void importFile_Click(object sender, RoutedEventArgs e)
        {
            ImportVehicles?.Invoke();
        }

        private void exportFile_Click(object sender, RoutedEventArgs e)
        {
            ExportVehicles?.Invoke();
        }

        private void resetDefaultVehicles_Click(object sender, RoutedEventArgs e)
        {
            ResetDefaultVehicles?.Invoke();
        }

        private void loadStandard2001Vehicles_Click(object sender, RoutedEventArgs e)
        {
            LoadStandard2001?.Invoke();

        }

        private void fillType_Checked(object sender, RoutedEventArgs e)
        {
            VehicleSelectorModel model = (VehicleSelectorModel)DataContext;
            // Chooses by which radio button raised the event: fillNone and fillCustom map to their
            // own types, and any other source falls to SolidHatch.
            if (e.OriginalSource == fillNone)
                model.Settings.FillType = Models.VehicleFillType.None;
            else if (e.OriginalSource == fillCustom)
                model.Settings.FillType = Models.VehicleFillType.CustomHatch;
            else
                model.Settings.FillType = Models.VehicleFillType.SolidHatch;

        }
        private void expander_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the item under the mouse rather than the sender; when the pointer was last
            // over something without a wrapper DataContext, the click does nothing.
            if (hoveredItem != null)
                hoveredItem.Expanded = !hoveredItem.Expanded;
        }
        private void vehicleList_MouseMove(object sender, MouseEventArgs e)
        {


            hoveredItem = (e.OriginalSource as FrameworkElement)?.DataContext as VehicleSelectorModel.ComplexBuilderWrapper;
        }

        private void profileVehicle_Click(object sender, RoutedEventArgs e)
        {
            ProfileVehicle?.Invoke();
        }
    }
}
