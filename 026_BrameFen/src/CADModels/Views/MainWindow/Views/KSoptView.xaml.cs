/*
 * Code-behind for a ribbon window that edits a sewage network through a KSoptModel. The window has
 * a main grid and a connection grid, and both translate the focused or selected row into the
 * model's selection enums. Initialize must be called once, after construction and before any grid
 * event fires, because every handler reads the model. Text boxes push their edits to the model,
 * ask it to recompute, and then pull the results back. Ribbon buttons either call model
 * operations, toggle global view settings, or close the window; picking a network raises
 * SelectNetwork before closing.
 */
using Ninject;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using BrameFen.Controllers;
using CadPlugin.RenlaTro.Networks;
using BrameFen.Views;
using BrameFen.Views.KSoptModels;
using BrameFen.Views.UserControls;
using SewageUtilities.PipeLabels;

namespace BrameFen.CADModels.Views.MainWindow.Views
{
    public partial class KSoptView : RibbonWindow
    {
        KSoptModel model { get; set; }
        SewageNetwork network { get; set; }
        DrawingSettings settings { get; set; }
        NetworkController networkController { get; set; }
        DataGridEditManager mainEditManager { get; set; }
        ContextMenu mainContextMenu { get; set; }

        /// <summary>
        /// Keeps the grid's own context menu so the selection handlers can remove it and later
        /// restore it. Both delete-pipe sub-buttons feed the combined button's enabled state, which
        /// is synced once here and again whenever either one changes.
        /// </summary>
        public KSoptView()
        {
            InitializeComponent();
            
            mainEditManager = new DataGridEditManager(datagrid);
            mainContextMenu = datagrid.ContextMenu;
            foreach (var item in datagrid.Items)
            {
                DataGridRow row = datagrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                foreach (var c in datagrid.Columns)
                {
                }
            }

            ribbon.deletePipeDown.IsEnabledChanged += deletePipe_IsEnabledChanged;
            ribbon.deletePipeUp.IsEnabledChanged += deletePipe_IsEnabledChanged;
            refreshDeletePipeButton();

            new DataGridEditManager(connectionDatagrid);
            datagrid.SelectedCellsChanged += Datagrid_SelectedCellsChanged;

            ribbon.selectNetwork.Click += selectNetworkClick;
            ribbon.close.Click += ribbonClose;
        }

        private void Datagrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sets model for view. Must be executed only once.
        /// </summary>
        /// <param name="m">Model</param>
        internal void Initialize(KSoptModel m, SewageNetwork network)
        {
            if (model != null)
                throw new InvalidOperationException("Model has already been set!");
            model = m;
            DataContext = model;
            this.network = network;
        }
        internal event Action<CADModels.NamedObjectsDictionary.NetworkData> SelectNetwork; 

        /// <summary>
        /// Entering the main grid makes it the current path. The row index of the model's selected
        /// element sets the element kind: rows alternate, so index 0 is a shaft, 1 a pipe and 2 a
        /// shaft. An index of -1 means the element is not in the grid; the kind is set to None and
        /// the context menu is removed.
        /// </summary>
        private void datagrid_GotFocus(object sender, RoutedEventArgs e)
        {
            model.CurrentSelection = CurrentPathSelection.Main;
            int i = datagrid.Items.IndexOf(model.MainElements.SelectedElement);
            datagrid.ContextMenu = mainContextMenu;

            if (i == -1)
            {
                model.SelectedElement = MainSelection.None;
                datagrid.ContextMenu = null;
            }
            else if (i % 2 == 0)
            {
                model.SelectedElement = MainSelection.Shaft;
                model.CurrentShaft = ShaftSelection.Main;
            }
            else
            {
                model.SelectedElement = MainSelection.Pipe;
                model.CurrentPipe = PipeSelection.Main;
            }
            // Assigns the value to itself so the property setter runs again after CurrentShaft or
            // CurrentPipe has been set.
            model.SelectedElement = model.SelectedElement;
        }

        /// <summary>
        /// Ignored while the connection grid owns the selection, so selection changes in the
        /// background cannot override it. Otherwise it applies the same even/odd mapping as on
        /// focus. It then rebuilds the connection paths for the new element and preselects the
        /// first path in the combo box, if any exist.
        /// </summary>
        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (model.CurrentSelection != CurrentPathSelection.Main)
                return;

            int i = datagrid.Items.IndexOf(model.MainElements.SelectedElement);
            datagrid.ContextMenu = mainContextMenu;

            if (i == -1)
            {
                model.SelectedElement = MainSelection.None;
                datagrid.ContextMenu = null;
            }
            else if (i % 2 == 0)
            {
                model.SelectedElement = MainSelection.Shaft;
                model.CurrentShaft = ShaftSelection.Main;
            }
            else
            {
                model.SelectedElement = MainSelection.Pipe;
                model.CurrentPipe = PipeSelection.Main;
            }
            model.SelectedElement = model.SelectedElement;
            model.SetConnectionPathsForCurrentElement();

            if (model.ConnectionElements.ConnectionPaths?.Any() == true)
                connectionPipesComboBox.SelectedItem = model.ConnectionElements.ConnectionPaths.First();
        }

        /// <summary>
        /// Odd rows here are pipes. The pipe counts as a Connection pipe when the main grid's
        /// selected element wraps a Pipe, and as an Input pipe otherwise, for example when a shaft
        /// is selected in the main grid. Finally the grid's current item is copied into the model,
        /// or null if it is not a SewageElementWrapper.
        /// </summary>
        private void connectionDatagrid_GotFocus(object sender, RoutedEventArgs e)
        {
            model.CurrentSelection = CurrentPathSelection.Connection;
            int i = connectionDatagrid.Items.IndexOf(model.ConnectionElements.SelectedConnectionElement);

            if (i == -1)
                model.SelectedElement = MainSelection.None;

            else if (i % 2 == 0)
            {
                model.SelectedElement = MainSelection.Shaft;
                model.CurrentShaft = ShaftSelection.Connection;
            }
            else
            {
                model.SelectedElement = MainSelection.Pipe;
                if (model.MainElements.SelectedElement?.Element is CadPlugin.RenlaTro.SewageElements.Pipe)
                    model.CurrentPipe = PipeSelection.Connection;
                else
                    model.CurrentPipe = PipeSelection.Input;
            }
            model.ConnectionElements.SelectedConnectionElement = connectionDatagrid.CurrentItem as SewageElementWrapper;
        }

        /// <summary>
        /// Runs only while the connection grid is the active path and otherwise repeats the focus
        /// logic.
        /// </summary>
        private void connectionDatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (model.CurrentSelection != CurrentPathSelection.Connection)
                return;

            int i = connectionDatagrid.Items.IndexOf(model.ConnectionElements.SelectedConnectionElement);

            if (i == -1)
                model.SelectedElement = MainSelection.None;

            else if (i % 2 == 0)
            {
                model.SelectedElement = MainSelection.Shaft;
                model.CurrentShaft = ShaftSelection.Connection;
            }
            else
            {
                model.SelectedElement = MainSelection.Pipe;
                if (model.MainElements.SelectedElement?.Element is CadPlugin.RenlaTro.SewageElements.Pipe)
                    model.CurrentPipe = PipeSelection.Connection;
                else
                    model.CurrentPipe = PipeSelection.Input;
            }
            model.ConnectionElements.SelectedConnectionElement = connectionDatagrid.CurrentItem as SewageElementWrapper;
        }

        private void deletePipe_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            refreshDeletePipeButton();
        }
        /// <summary>
        /// The combined delete button is enabled when either the down or the up variant is enabled.
        /// </summary>
        private void refreshDeletePipeButton() =>
            ribbon.deletePipe.IsEnabled = ribbon.deletePipeDown.IsEnabled || ribbon.deletePipeUp.IsEnabled;

        private void ribbonClose(object sender, RoutedEventArgs e)
        {
            exit();
        }

        private void exit()
        {
            Close();
        }

        /// <summary>
        /// The handler sees Click events from items inside the select-network menu. It acts only
        /// when the clicked item is a RibbonApplicationMenuItem whose Header is a NetworkData; then
        /// subscribers receive that network and the window closes.
        /// </summary>
        private void selectNetworkClick(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is RibbonApplicationMenuItem))
                return;

            RibbonApplicationMenuItem item = (RibbonApplicationMenuItem)e.OriginalSource;
            var data = item.Header as CADModels.NamedObjectsDictionary.NetworkData;
            if (data == null)
                return;

            SelectNetwork?.Invoke(data);
            Close();
        }

        private void connectionPath_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Uses the first newly added path, or null when the selection was cleared.
            ConnectionInputPath addedPath = e.AddedItems.Cast<ConnectionInputPath>().FirstOrDefault();
            if (addedPath != null)
                model.ConnectionElements.SelectedConnectionPath = addedPath;
            else
                model.ConnectionElements.SelectedConnectionPath = null;
        }

        private void loadIsybau_Click(object sender, RoutedEventArgs e)
        {
        }

        private void pipe_Changed(object sender, SelectionChangedEventArgs e)
        {

        }

        private void refreshCurrent()
        {
            model.RefreshCurrent();
        }

        /// <summary>
        /// The order matters. The text is written to the model first so that RefreshCurrent sees
        /// the edit, and it is read back afterwards so the box shows any values the refresh
        /// changed. The sender must be a TextBox with a Text binding.
        /// </summary>
        private void textBoxLostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            refreshCurrent();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }
        private void textBoxConnectionShaftLostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            model.RefreshCurrentConnection();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }

        private void applyRapIn(object sender, RoutedEventArgs e)
        {
            model.ApplySmpToRapIn();
        }

        private void applyRapOut(object sender, RoutedEventArgs e)
        {
            model.ApplySmpToRapOut();
        }

        private void applyRapInAlways(object sender, RoutedEventArgs e)
        {
            // Flips a process-wide setting rather than acting on the current element.
            ViewSettings.Instance.RapInApply = !ViewSettings.Instance.RapInApply;
        }

        private void applyRapOutAlways(object sender, RoutedEventArgs e)
        {
            ViewSettings.Instance.RapOutApply = !ViewSettings.Instance.RapOutApply;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After the model refreshes its connections, the combo box's list and its selection are
        /// re-read from their bindings so they reflect renamed connections.
        /// </summary>
        private void connectionNameLostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            this.model.RefreshConnections();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            
            connectionPipesComboBox.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
            connectionPipesComboBox.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
        }

        private void applyAllPipes_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Selects the row under the mouse even when the click lands on a non-cell part of it. The
        /// current column is kept and the current cell moves to that row. Clicks outside any row
        /// are ignored.
        /// </summary>
        private void datagrid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DataGrid g = (DataGrid)sender;
            DataGridRow row = ItemsControl.ContainerFromElement(g, e.OriginalSource as DependencyObject) as DataGridRow;
            if (row == null) return;
            row.IsSelected = true;
            if (g.CurrentCell.Column != null)
            {
                g.CurrentCell = new DataGridCellInfo(row.Item, g.CurrentCell.Column);

            }
        }
    }

    /// <summary>
    /// Shows the editable template only when the row's data is a PipeConnectionWrapper whose parent
    /// pipe ends at a Shaft. The data is read from the DataContext of the control that hosts the
    /// presenter, not from item. Without that context, the read-only template is used.
    /// </summary>
    internal class ConnectionStationColumnTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ReadOnlyTemplate
        {
            get; set;
        }
        public DataTemplate EditTemplate
        {
            get; set;
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var presenter = container as ContentPresenter;
            var control = presenter?.Parent as Control;
            var pipeSelection = control?.DataContext;
            if (pipeSelection == null)
                return ReadOnlyTemplate;
            

            BrameFen.CADModels.Views.MainWindow.KSoptModels.SewageElementWrappers.PipeConnectionWrapper pipe = pipeSelection as BrameFen.CADModels.Views.MainWindow.KSoptModels.SewageElementWrappers.PipeConnectionWrapper;
            
            if (pipe.Parent.EndElement is CadPlugin.RenlaTro.SewageElements.Shaft)
                return EditTemplate;
            else
                return ReadOnlyTemplate;
        }
    }

    public class PipeProfileTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DropDownTemplate { get; set; }
        public DataTemplate SelectedTemplate { get; set; }

        /// <summary>
        /// A container nested in a ComboBoxItem belongs to the opened drop-down list and gets
        /// DropDownTemplate. The closed combo box shows SelectedTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ComboBoxItem parent = CadPlugin.Common.WPF.VisualTreeHelpers.GetVisualParent<ComboBoxItem>(container);

            if (parent != null)
                return DropDownTemplate;
            else
                return SelectedTemplate;
        }
    }

    /// <summary>
    /// Gallery entries that carry the enum value they stand for, so a selection handler can read
    /// Mode instead of parsing the item's content.
    /// </summary>
    public class SinglePipeDraw : RibbonGalleryItem
    {
        public BrameFen.CADModels.Layouts.PipeDrawMode Mode
        {
            get;set;
        }
    }

    public class ColorSourceItem : RibbonGalleryItem
    {
        public BrameFen.CADModels.Layouts.SewageColorSource Mode
        {
            get; set;
        }
    }

    public class SingleModeDraw : RibbonGalleryItem
    {
        public BrameFen.CADModels.Layouts.LayoutModes Mode
        {
            get; set;
        }
    }

    public class LabelScaleItem : RibbonGalleryItem
    {
        public LabelTextScale Mode
        {
            get; set;
        }
    }
}
