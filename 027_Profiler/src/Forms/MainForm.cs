/*
 * Wires the main window's controls to a shared controller. Grid clicks, buttons, check boxes, the
 * station tree, tab switches, the zoom track bar and mouse activity in the drawing area are each
 * passed on to the controller. Most handlers return at once while the updating flag is set, so
 * they do nothing during programmatic changes. Grid handlers follow one pattern: note the current
 * row, call the controller, then set the current cell again between StartUpdate and EndUpdate.
 * Every zoom change, whether from the wheel or the plus and minus labels, goes through
 * trackBarZoom's value, whose ValueChanged handler is the one that reaches the controller. The
 * field lastSelectedNode is shared by the tree handlers to keep one station node selected and its
 * parent from collapsing.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Profiler.Controllers;
using Profiler.Enums;
using Profiler.Settings;
using Profiler.PDFSupport;
using Profiler.Construction;

namespace Profiler.Forms
{
public partial class MainForm : Form
{
// Overview
//
//  this class, as well as the application in general, is based on the Model-View-Controller design pattern
//
//  this class provides the View for this pattern
//

//  Private GUI events

    // switching between polyline view in drawing and editor
    // (dataGridViewPolylines_CurrentCellDirtyStateChanged)
    private void dataGridViewPolylines_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        if (updating) return;

        DataGridView view = dataGridViewPolylines;

        if (view.CurrentRow == null) return;

        // Only the cells in columns 4 and 5 are handled here; a dirty cell in any other column is
        // left to the grid's normal commit on leaving the cell.
        if (view.CurrentCell.ColumnIndex != 4 && view.CurrentCell.ColumnIndex != 5)
            return;

        // A check box cell reports itself dirty before its value is committed, so EndEdit commits
        // the new value now, inside StartUpdate and EndUpdate, rather than when focus leaves the
        // cell.
        StartUpdate();
        if (view.IsCurrentCellInEditMode)
            view.EndEdit();
        EndUpdate();

        // to je HACK, da polovimo problem s checkom ob pritisku tipke za sprememb vrednosti drawpolyline,
        // ki se clicka preko nje
        if (!view.IsCurrentCellInEditMode)
        {
            // The controller is told about the change only if the cell really left edit mode; if
            // EndEdit could not end the edit, the call is skipped.
            controller.PolylineDrawLabelChanged();
        }
    }


    private void dataGridViewPolylines_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (updating) return;

        // The clicked column index is passed as is; the controller decides which polyline label
        // column it stands for.
        controller.TogglePolylinesDrawLabel(e.ColumnIndex);
    }


    private void dataGridViewPolylines_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {

        if (updating) return;

        if (dataGridViewPolylines.CurrentRow == null) return;

        // The row index of the double-clicked cell picks the polyline whose drawing is toggled.
        controller.PolylineToggleDraw(e.RowIndex);

    }


    private void buttonAddCondition_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.AddCondition();

        // The new condition is taken to be the last row of the grid; with no rows i is -1 and the
        // selection is left alone.
        int i = dataGridViewConditions.Rows.Count - 1;
        if (i < 0) return;

        StartUpdate();
        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];
        EndUpdate();
    }

    private void buttonDuplicateCondition_Click(object sender, EventArgs e)
    {
        if (updating) return;

        // Duplicating needs a selected condition to copy; without a current cell nothing happens.
        if (dataGridViewConditions.CurrentCell == null) return;

        controller.AddDuplicateCondition();

        int i = dataGridViewConditions.Rows.Count - 1;
        if (i < 0) return;


        StartUpdate();

        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];

        EndUpdate();
    }

    private void buttonEditCondition_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewConditions.CurrentCell == null) return;

        // The row is remembered before the controller call so that the same condition can be
        // selected again afterwards.
        int i = dataGridViewConditions.CurrentCell.RowIndex;

        controller.EditCondition();

        StartUpdate();
        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];
        EndUpdate();
    }

    private void buttonDeleteCondition_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewConditions.CurrentRow == null) return;

        // The row index is read before deleting so the selection can stay at roughly the same
        // place in the list.
        int i = dataGridViewConditions.CurrentCell.RowIndex;

        controller.DeleteCondition();

        // If the last condition was deleted there is no row to select, and the controller is not
        // told of a new selection.
        if (dataGridViewConditions.Rows.Count == 0) return;


        StartUpdate();
        
        // Deleting the bottom row leaves i one past the end, so it steps back. With 3 rows and
        // index 2 deleted, the count becomes 2 and i becomes 1. Deleting index 1 of 3 keeps i at
        // 1, which is now the row that followed.
        if (i >= dataGridViewConditions.Rows.Count) i--;
        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];
        
        EndUpdate();

        // The cell was moved between StartUpdate and EndUpdate, so the controller is told of the
        // new selection by this explicit call.
        controller.SelectedObjectChanged(dataGridViewConditions);
    }

    private void buttonClearConditions_Click(object sender, EventArgs e)
    {
        if (updating) return;
    }

    private void buttonSelectStationsWithConditions_Click(object sender, EventArgs e)
    {
        if (updating) return;
    }

    private void buttonSelectStationsT_Click(object sender, EventArgs e)
    {
        if (updating) return;

        // A current cell with RowIndex -1 is not a data row, so selection by condition needs a
        // real row.
        if (dataGridViewConditions.CurrentCell == null || dataGridViewConditions.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewConditions.CurrentCell.RowIndex;

        // The T and F buttons differ only in the flag passed here, true for T and false for F;
        // afterwards the condition row is set current again, this time without StartUpdate and
        // EndUpdate.
        controller.SelectionWithCondition(true);

        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];
    }

    private void buttonSelectStationsF_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewConditions.CurrentCell == null || dataGridViewConditions.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewConditions.CurrentCell.RowIndex;

        controller.SelectionWithCondition(false);

        dataGridViewConditions.CurrentCell = dataGridViewConditions.Rows[i].Cells[0];
    }


    private void buttonAddIntersectionPoint_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.AddIntersectionPoint();

        // As with conditions, the new intersection point is taken to be the last row; an empty
        // grid gives -1 and no selection.
        int i = DataGridViewIntersection.Rows.Count - 1;
        if (i < 0) return;

        StartUpdate();
        DataGridViewIntersection.CurrentCell = DataGridViewIntersection.Rows[i].Cells[0];
        EndUpdate();
    }

    private void buttonDuplicateIntersection_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null) return;

        controller.AddDuplicateIntersectionPoint();

        int i = dataGridViewIntersectionPoints.Rows.Count - 1;
        if (i < 0) return;


        StartUpdate();

        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];

        EndUpdate();
    }
 
    private void buttonEditIntersectionPoint_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null) return;

        // The row is read through CurrentRow here, while the condition handlers use
        // CurrentCell.RowIndex; both give the row of the current cell.
        int i = dataGridViewIntersectionPoints.CurrentRow.Index;

        controller.EditIntersectionPoint();

        StartUpdate();
        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];
        EndUpdate();
    }

    private void buttonDeleteIntersectionPoint_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null) return;

        int i = dataGridViewIntersectionPoints.CurrentCell.RowIndex;

        controller.DeleteIntersectionPoint();

        if (dataGridViewIntersectionPoints.Rows.Count == 0) return;


        StartUpdate();

        // Same step back as for conditions: if the deleted row was the last one, the previous row
        // becomes current.
        if (i >= dataGridViewIntersectionPoints.Rows.Count) i--;
        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];

        EndUpdate();

        controller.SelectedObjectChanged(dataGridViewIntersectionPoints);
    }

    private void buttonClearIntersection_Click(object sender, EventArgs e)
    {
        if (updating) return;
    }
 
    private void buttonSelectIntersectionPointNoStations_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null ||
            dataGridViewIntersectionPoints.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewIntersectionPoints.CurrentCell.RowIndex;

        // The four intersection point selection buttons share one shape; two call
        // SelectionIntersectionPoint and two call SelectionAlternativeIntersectionPoint, each with
        // true or false.
        controller.SelectionIntersectionPoint(false);

        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];
    }

    private void buttonSelectIntersectionPointStations_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null ||
            dataGridViewIntersectionPoints.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewIntersectionPoints.CurrentCell.RowIndex;

        controller.SelectionIntersectionPoint(true);

        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];
    }

    private void buttonSelectNoAlternativeIntersectionPointStations_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null ||
            dataGridViewIntersectionPoints.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewIntersectionPoints.CurrentCell.RowIndex;

        controller.SelectionAlternativeIntersectionPoint(false);

        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];
    }

    private void buttonSelectAlternativeIntersectionPointStations_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (dataGridViewIntersectionPoints.CurrentCell == null ||
            dataGridViewIntersectionPoints.CurrentCell.RowIndex == -1)
            return;

        int i = dataGridViewIntersectionPoints.CurrentCell.RowIndex;

        controller.SelectionAlternativeIntersectionPoint(true);

        dataGridViewIntersectionPoints.CurrentCell = dataGridViewIntersectionPoints.Rows[i].Cells[0];
    }

    private void buttonApplyIntersectionPointCurrent_Click(object sender, EventArgs e)
    {
        if (updating) return;

        if (DataGridViewIntersection.CurrentCell == null) return;

        int i = DataGridViewIntersection.CurrentRow.Index;

        controller.ApplyIntersectionPoint();

        StartUpdate();
        DataGridViewIntersection.CurrentCell = DataGridViewIntersection.Rows[i].Cells[0];
        EndUpdate();
    }


    private void buttonApplyAllIntersectionPoint_Click(object sender, EventArgs e)
    {
        if (updating) return;

        // -1 marks that no row was current, in which case no row is selected again after applying
        // all points.
        int i = DataGridViewIntersection.CurrentRow != null ? DataGridViewIntersection.CurrentRow.Index : -1;

        controller.ApplyAllIntersectionPoints();

        StartUpdate();

        if (i != -1)
            DataGridViewIntersection.CurrentCell = DataGridViewIntersection.Rows[i].Cells[0];

        EndUpdate();
    }


    private void buttonSaveConstruction_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.SaveConstruction();
    }

    private void buttonLoadConstruction_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.LoadConstruction();
    }


    private void buttonCutAndFill1_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.LoadCutAndFill();
    }



    private void radioButtonDisplaySideChanged_CheckedChanged(object sender, EventArgs e)
    {
        if (updating) return;

        // MIDDLE is the default; it is used when neither the left nor the right radio button is
        // checked.
        DisplaySide displaySide = DisplaySide.MIDDLE;

        if (radioButtonDisplayLeftSide.Checked)
        {
            displaySide = DisplaySide.LEFT;
        }
        else if (radioButtonDisplayRightSide.Checked)
        {
            displaySide = DisplaySide.RIGHT;
        }

        controller.ChangeDisplaySide(displaySide);
    }


    private void checkBoxDrawLabelsChanged_CheckedChanged(object sender, EventArgs e)
    {
        if (updating) return;

        // The all-labels check box overrides the four separate ones: while it is checked, all four
        // label kinds are switched on whatever the others show.
        if (checkBoxDrawAllLabels.Checked)
        {
            controller.ChangeDrawingLabels(true, true, true, true);
        }
        else
        {
            controller.ChangeDrawingLabels(
                checkBoxDrawPointLabels.Checked, 
                checkBoxDrawLineLabels.Checked, 
                checkBoxDrawArcLabels.Checked,
                checkBoxDrawPolylineLabels.Checked
            );
        }
    }


    private void checkBoxDrawObjectsChanged_CheckedChanged(object sender, EventArgs e)
    {
        if (updating) return;

        // The four flags are passed in the order points, lines, arcs, polylines, the same order
        // the label handler uses.
        controller.ChangeDrawingObjects(
            checkBoxDrawPoints.Checked,
            checkBoxDrawLines.Checked,
            checkBoxDrawArcs.Checked,
            checkBoxDrawPolylines.Checked
        );
    }


    // Various GUI events (station change, tab change, zoom, resize ...)

    // when a station has been selected
    private void treeViewStations_AfterSelect(object sender, TreeViewEventArgs e)
    {
        if (updating) return;

        // first AfterSelect event, when network is loaded, has no Tag
        if (e.Node.Tag == null)
        {
            if(e.Node.IsExpanded)
                // here we simulate entering of the last previous entered network node (disables in effect multiple selections)
                treeViewStations.SelectedNode = lastSelectedNode;
            return;
        }


        // Only nodes with a Tag reach the controller, so node objects without one never count as
        // stations.
        controller.SelectedStationChanged(e.Node);


        // The node is remembered for AfterExpand, which selects it again, and for BeforeCollapse,
        // which keeps its parent open.
        lastSelectedNode = e.Node;
    }

    private void treeViewStations_AfterExpand(object sender, TreeViewEventArgs e)
    {
        // here we simulate entering of the last previous entered network node (disables in effect multiple selections)
        treeViewStations.SelectedNode = lastSelectedNode;
    }

    private void treeViewStations_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
        // && binds tighter than ||, so collapse is cancelled in two cases: for a root node when no
        // station has been selected yet, and for the parent of the last selected station.
        if (lastSelectedNode == null && e.Node.Parent == null || lastSelectedNode != null && e.Node == lastSelectedNode.Parent)
            e.Cancel = true;
    }

    // clicking on any data grid view. Selects one associated object of the station (point, line, arc, coordinate list, intersection...)
    // and updates the drawing, mostly
    private void dataGridViewSelectedObject_SelectionChanged(object sender, EventArgs e)
    {
        if (updating) return;

        // One handler serves several grids; the grid that raised the event is passed to the
        // controller as the sender.
        controller.SelectedObjectChanged(sender as DataGridView);
    }

    // Tab control grids (StationObjects, PLAP, Conditions selection, Drawing)
    private void tabControlConstruction_Selected(object sender, TabControlEventArgs e)
    {
        if (updating) return;

        // Only the level lines tab shows level lines; every other tab of this control shows the
        // construction.
        if (e.TabPage == tabPageLevellines)
            controller.DisplayLevellines();
        else
            controller.DisplayConstruction();
    }


    private void tabControlPLAPChange_Selected(object sender, TabControlEventArgs e)
    {
        if (updating) return;

        // The tab index is compared with DataGridViewPLAP values cast to int, so the enum's order
        // must match the order of the tab pages. Any other index clears the selected object.
        switch (e.TabPageIndex)
        {
            case (int)DataGridViewPLAP.POINTS: 
                controller.SelectedObjectChanged(dataGridViewPoints); 
                break;
            case (int)DataGridViewPLAP.LINES: 
                controller.SelectedObjectChanged(dataGridViewLines); 
                break;
            case (int)DataGridViewPLAP.ARCS: 
                controller.SelectedObjectChanged(dataGridViewArcs); 
                break;
            case (int)DataGridViewPLAP.POLYLINES: 
                controller.SelectedObjectChanged(dataGridViewPolylines); 
                break;
            default: 
                controller.ClearSelectedObject(); 
                break;
        }
    }


    private void pictureBoxTopLayer_SizeChanged(object sender, EventArgs e)
    {
        if (updating) return;
            
        controller.DrawingResized();        
    }

    // Zooming to fit to the right size
    private void trackBar1_ValueChanged(object sender, EventArgs e)
    {
        if (updating) return;

        // All zoom changes arrive here, because the wheel and the plus and minus labels only
        // change the track bar's value.
        controller.ZoomScaleChanged(trackBarZoom.Value);
    }


    // The below functions are for interactivity with the drawing (zooming with mouse wheel, panning...)

    private void pictureBoxTopLayer_MouseEnter(object sender, EventArgs e)
    {
        if (updating) return;

        // The controller is told first, then the system cursor is hidden. It is shown again in
        // MouseLeave, so the two calls stay paired.
        controller.MouseEnteredDrawingArea();

        PictureBox pb = sender as PictureBox;
    
        // zaenkrat skrijemo miškin kazalec
        Cursor.Hide();
        // The picture box takes focus on entry because mouse wheel events go to the focused
        // control, and the wheel drives zooming.
        pb.Focus();
    }

    private void pictureBoxTopLayer_MouseLeave(object sender, EventArgs e)
    {
        if (updating) return;

        controller.MouseExitedDrawingArea();
        Cursor.Show();
    }

    private void pictureBoxTopLayer_MouseDown(object sender, MouseEventArgs e)
    {
        if (updating) return;

        // The coordinates are in pixels relative to the picture box.
        controller.MouseDownOnDrawingArea(e.X, e.Y);
    }

    private void pictureBoxTopLayer_MouseUp(object sender, MouseEventArgs e)
    {
        if (updating) return;

        controller.MouseUpOnDrawingArea();
    }

    private void pictureBoxTopLayer_MouseWheel(object sender, MouseEventArgs e)
    {
        if (updating) return;

        // Only the sign of the wheel delta is used, so one wheel event moves the zoom by one step
        // whatever its size.
        ChangeZoomLevel(e.Delta);
    }

    private void ChangeZoomLevel(int val)
    {
        if (val > 0)
        {
            // At the upper or lower limit the value is left alone. Otherwise it moves by
            // SmallChange; for example, a value of 5 with SmallChange 1 becomes 6 for a positive
            // delta.
            if (trackBarZoom.Value == trackBarZoom.Maximum) return;

            trackBarZoom.Value += trackBarZoom.SmallChange;
        }
        else if (val < 0)
        {
            if (trackBarZoom.Value == trackBarZoom.Minimum) return;

            trackBarZoom.Value -= trackBarZoom.SmallChange;
        }
    }

    private void pictureBoxTopLayer_MouseMove(object sender, MouseEventArgs e)
    {
        if (updating) return;

        controller.MouseMoveOnDrawingArea(e.X, e.Y);
        // After each mouse move the bottom layer is redrawn at once, so it follows the pointer.
        pictureBoxBottomLayer.Refresh();
    }

    private void pictureBoxZoom_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.MouseClickOnZoom();
    }

    private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
    {
        if (updating) return;

        // A moved splitter, a resized form and a resized top picture box all end in the same
        // DrawingResized call.
        controller.DrawingResized();
    }

    
    private void MainForm_Resize(object sender, EventArgs e)
    {
        if (updating) return;

        controller.DrawingResized();
    }

    private void dataGridViewPoints_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (updating) return;

        // As for polylines, header clicks on the point, line and arc grids pass the column index
        // to the controller to toggle that label.
        controller.TogglePointsDrawLabel(e.ColumnIndex);
    }

    private void dataGridViewLines_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (updating) return;

        controller.ToggleLinesDrawLabel(e.ColumnIndex);
    }

    private void dataGridViewArcs_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (updating) return;

        controller.ToggleArcsDrawLabel(e.ColumnIndex);
    }

    private void labelZoomPlus_Click(object sender, EventArgs e)
    {
        if (updating) return;

        // The labels pass fixed values of +1 and -1, so each click zooms by the same single step
        // as one wheel event.
        ChangeZoomLevel(1);
    }

    private void labelZoomMinus_Click(object sender, EventArgs e)
    {
        if (updating) return;

        ChangeZoomLevel(-1);
    }

    private void buttonLoadProjectTest_Click(object sender, EventArgs e)
    {
        string projectFile = "";

        OpenFileDialog dlg = new OpenFileDialog();

        // The directory of the running assembly is kept with its trailing separator. For example,
        // a location of C:\app\Profiler.exe becomes C:\app\.
        string _path = Assembly.GetExecutingAssembly().Location;
        _path = _path.Substring(0, _path.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);

        // The first two characters of the configured project folder are dropped before it is
        // appended to the assembly directory.
        dlg.InitialDirectory = _path + AppSettings.DefaultProjectFolder.Substring(2);
        dlg.Filter = "TALNORIO project files (.123prj)|*.123prj|All files (*.*)|*.*";

        if (dlg.ShowDialog() == DialogResult.OK)
        {
            projectFile = dlg.FileName;

            // Load the specified project into the drawing
            Project.Instance.LoadProject(projectFile);

            controller.PopulateAxes();

            controller.PopulateStations();

            controller.SelectMasterStation();

            SelectMasterStation();
        }
  
    }


    private void buttonDeleteSelectedConstruction_Click(object sender, EventArgs e)
    {
        if (updating) return;
    }


    private void buttonLoad66File_Click(object sender, EventArgs e)
    {
        if (updating) return;

        controller.Load066File();
    }

    private void buttonLoadedCnsFiles_Click(object sender, EventArgs e)
    {
        if (updating) return;

        string[] names = controller.GetLoadedCnsFileNames();

        StringBuilder sb = new StringBuilder();
        // Each file name is followed by a blank line; with no loaded files the message box is
        // empty.
        foreach (string fileName in names)
            sb.Append(fileName + "\n\n");

        MessageBox.Show(
            sb.ToString(), 
            "", 
            MessageBoxButtons.OK);
    }

    private void buttonCreateHumus_Click(object sender, EventArgs e)
    {
        if (updating) return;

        // The offset is passed as the raw text of the box, and any parsing is left to the
        // controller.
        controller.CreateHumus(textBoxOffset.Text);
    }


    private void splitContainer1_Panel2_MouseEnter(object sender, EventArgs e)
    {
        if (updating) return;
    }

    private void controlViewMouseEnter_MouseEnter(object sender, EventArgs e)
    {
        if (updating) return;

        (sender as Control).Focus();
    }



    // Handling of display and export checklists

    private void checkedListBoxCurrentLevels_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        if (updating) return;
        // ItemCheck fires before the state changes, so CurrentValue is the old state. The flag is
        // true when a checked item is being unchecked.
        controller.LevellineDisplayToggled(e.Index, e.CurrentValue == CheckState.Checked);
    }

    private void checkedListBoxLevellinesExport_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        if (updating) return;
        // The same old-state rule applies to the export list.
        controller.LevellineExportToggled(e.Index, e.CurrentValue == CheckState.Checked);
    }

    private void buttonExport066File_Click(object sender, EventArgs e)
    {
        if (updating) return;
        // The by-stations radio button decides the flag that selects the export layout.
        controller.Save066File(radioButtonExport66ByStations.Checked);
    }

    private void buttonImportToDrawing_Click(object sender, EventArgs e)
    {
        // The result is stored in LevellinesForCADExport before the form closes, so the code that
        // opened the form can read it afterwards.
        LevellinesForCADExport = controller.ImportToDrawing();
        Close();
    }

    private void treeViewStations_KeyPress(object sender, KeyPressEventArgs e)
    {
        
    }

    private void buttonPDFExport_Click(object sender, EventArgs e)
    {
        // The PDF export is called directly and does not go through the controller or the updating
        // check.
        PDFExporter.ExportPDFFile();
    }

    protected override void Dispose(bool disposing)
    {
        // Designer-created components are disposed only when disposing is true, and the base Form
        // is disposed in both cases.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
}
