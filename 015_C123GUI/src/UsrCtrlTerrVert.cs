/*
 * A Windows Forms panel for showing and editing one vertex of the active terrain held in
 * `_Opt.ITerr`. `DisplayVertex` caches the vertex and its index, fills every text box and calls
 * `EnableControls`, which sets read-only state and colours from the selection and the vertex's
 * `bReal` flag. `StoreVertex` reads the edited text back and writes it through `UpdateVertex3d`.
 * `Initialize` must run before either of them, since both read `_Opt`. The pick button only raises
 * `PickVertex`, so choosing a point in the drawing is left to the subscriber.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace C123GUI
{
    public class UsrCtrlTerrVert : UserControl
    {
        /// <summary>
        /// Signature of the `PickVertex` event, raised when the pick-coordinates button is clicked.
        /// </summary>
        public delegate void PickVertexEventHandler(object sender, EventArgs e);

        private System.ComponentModel.IContainer components;

        internal TextBox txtDescription;
        internal TextBox txtStation;
        internal TextBox txtOwnStation;
        internal TextBox txtHeight;
        internal Label lblHeight;
        internal TextBox txtXCoor;
        internal Label lblXCoor;
        internal TextBox txtYCoor;
        internal Label lblYCoor;
        internal TextBox txtZCoor;
        internal Label lblZCoor;
        internal Button btnPickCoords;
        internal Label lblDescription;
        internal Label lblStation;
        internal Label lblOwnStation;
        internal Label lblMessage;
        internal ToolTip ttip;
        internal TextBox txtSlope;
        internal Label lblSlope;

        /// <summary>
        /// Copy of the vertex last shown, refreshed by `StoreVertex` after a write; `VertStation`,
        /// `VertHeight` and the enable logic read it.
        /// </summary>
        private Interop.C123YardXRXLib.C123COMTerrainVertex _TerrVertex;

        /// <summary>
        /// -1 means no vertex is selected; `DisplayVertex` and `StoreVertex` test for a negative
        /// value.
        /// </summary>
        private short _iVertexIndex;

        private bool _bAllowStationChange;
        private bool _bAllowOwnStationChange;
        private bool _bHasSelection;
        private double _dStation;
        private double _dOwnStation;
        private double _dX;
        private double _dY;
        private double _dZ;
        private double _dHeight;
        private double _dSlope;

        /// <summary>
        /// Used only for the 2D slope row: 19 * 4 + 15 = 91.
        /// </summary>
        private const int ROW_HEIGHT = 19;
        private const int PICK_COORDS_BUTTON_LOCATION_Y = 153;
        private const int MESSAGE_LABEL_LOCATION_Y = 153;
        private const int SLOPE_FIELDS_LOCATION_Y = 129;

        private C123SECTOPT _Opt;

        public UsrCtrlTerrVert()
        {
            _iVertexIndex = -1;
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The height row and the X-coordinate row share y = 67; `SetVertexDimension` shows only
        /// one of them at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UsrCtrlTerrVert));
            this.lblDescription = new Label();
            this.txtDescription = new TextBox();
            this.lblStation = new Label();
            this.txtStation = new TextBox();
            this.txtOwnStation = new TextBox();
            this.lblOwnStation = new Label();
            this.txtHeight = new TextBox();
            this.lblHeight = new Label();
            this.txtXCoor = new TextBox();
            this.lblXCoor = new Label();
            this.txtYCoor = new TextBox();
            this.lblYCoor = new Label();
            this.txtZCoor = new TextBox();
            this.lblZCoor = new Label();
            this.btnPickCoords = new Button();
            this.lblMessage = new Label();
            this.ttip = new ToolTip(this.components);
            this.txtSlope = new TextBox();
            this.lblSlope = new Label();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = SystemColors.Window;
            this.lblDescription.BorderStyle = BorderStyle.FixedSingle;
            this.lblDescription.Location = new Point(0, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(100, 20);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Bezeichnung";
            this.lblDescription.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblDescription, "Legt die Bezeichnung des gewählten Punktes fest");
            // 
            // txtDescription
            // 
            this.txtDescription.BorderStyle = BorderStyle.FixedSingle;
            this.txtDescription.Location = new Point(99, 0);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new Size(101, 20);
            this.txtDescription.TabIndex = 0;
            this.txtDescription.Text = "txtDescription";
            this.ttip.SetToolTip(this.txtDescription, "Legt die Bezeichnung des gewählten Punktes fest");
            // 
            // lblStation
            // 
            this.lblStation.BackColor = SystemColors.Window;
            this.lblStation.BorderStyle = BorderStyle.FixedSingle;
            this.lblStation.Location = new Point(0, 24);
            this.lblStation.Name = "lblStation";
            this.lblStation.Size = new Size(100, 20);
            this.lblStation.TabIndex = 2;
            this.lblStation.Text = "Station";
            this.lblStation.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblStation, "Gibt die Stationierung des gewählten Punktes in Bezug zur Achse an");
            // 
            // txtStation
            // 
            this.txtStation.BorderStyle = BorderStyle.FixedSingle;
            this.txtStation.Location = new Point(99, 24);
            this.txtStation.Name = "txtStation";
            this.txtStation.Size = new Size(101, 20);
            this.txtStation.TabIndex = 1;
            this.txtStation.Text = "txtStation";
            this.ttip.SetToolTip(this.txtStation, "Gibt die Stationierung des gewählten Punktes in Bezug zur Achse an");
            // 
            // txtOwnStation
            // 
            this.txtOwnStation.BorderStyle = BorderStyle.FixedSingle;
            this.txtOwnStation.Location = new Point(99, 43);
            this.txtOwnStation.Name = "txtOwnStation";
            this.txtOwnStation.Size = new Size(101, 20);
            this.txtOwnStation.TabIndex = 2;
            this.txtOwnStation.Text = "txtOwnStation";
            this.ttip.SetToolTip(this.txtOwnStation, "Gibt die eigene Stationierung des Geländepunktes an; bei 2D-Geländen frei wählbar");
            // 
            // lblOwnStation
            // 
            this.lblOwnStation.BackColor = SystemColors.Window;
            this.lblOwnStation.BorderStyle = BorderStyle.FixedSingle;
            this.lblOwnStation.Location = new Point(0, 43);
            this.lblOwnStation.Name = "lblOwnStation";
            this.lblOwnStation.Size = new Size(100, 20);
            this.lblOwnStation.TabIndex = 4;
            this.lblOwnStation.Text = "Eigene Station";
            this.lblOwnStation.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblOwnStation, "Gibt die eigene Stationierung des Geländepunktes an; bei 2D-Geländen frei wählbar");
            // 
            // txtHeight
            // 
            this.txtHeight.BorderStyle = BorderStyle.FixedSingle;
            this.txtHeight.Location = new Point(99, 67);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new Size(100, 20);
            this.txtHeight.TabIndex = 3;
            this.txtHeight.Text = "txtHeight";
            // 
            // lblHeight
            // 
            this.lblHeight.BackColor = SystemColors.Window;
            this.lblHeight.BorderStyle = BorderStyle.FixedSingle;
            this.lblHeight.Location = new Point(0, 67);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new Size(100, 20);
            this.lblHeight.TabIndex = 6;
            this.lblHeight.Text = "Höhe";
            this.lblHeight.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtXCoor
            // 
            this.txtXCoor.BorderStyle = BorderStyle.FixedSingle;
            this.txtXCoor.Location = new Point(99, 67);
            this.txtXCoor.Name = "txtXCoor";
            this.txtXCoor.Size = new Size(101, 20);
            this.txtXCoor.TabIndex = 4;
            this.txtXCoor.Text = "txtXCoor";
            this.ttip.SetToolTip(this.txtXCoor, "Legt die X-Koordinate des gewählten Punktes fest");
            // 
            // lblXCoor
            // 
            this.lblXCoor.BackColor = SystemColors.Window;
            this.lblXCoor.BorderStyle = BorderStyle.FixedSingle;
            this.lblXCoor.Location = new Point(0, 67);
            this.lblXCoor.Name = "lblXCoor";
            this.lblXCoor.Size = new Size(100, 20);
            this.lblXCoor.TabIndex = 10;
            this.lblXCoor.Text = "X-Koordinate";
            this.lblXCoor.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblXCoor, "Legt die X-Koordinate des gewählten Punktes fest");
            // 
            // txtYCoor
            // 
            this.txtYCoor.BorderStyle = BorderStyle.FixedSingle;
            this.txtYCoor.Location = new Point(99, 86);
            this.txtYCoor.Name = "txtYCoor";
            this.txtYCoor.Size = new Size(101, 20);
            this.txtYCoor.TabIndex = 5;
            this.txtYCoor.Text = "txtYCoor";
            this.ttip.SetToolTip(this.txtYCoor, "Legt die Y-Koordinate des gewählten Punktes fest");
            // 
            // lblYCoor
            // 
            this.lblYCoor.BackColor = SystemColors.Window;
            this.lblYCoor.BorderStyle = BorderStyle.FixedSingle;
            this.lblYCoor.Location = new Point(0, 86);
            this.lblYCoor.Name = "lblYCoor";
            this.lblYCoor.Size = new Size(100, 20);
            this.lblYCoor.TabIndex = 12;
            this.lblYCoor.Text = "Y-Koordinate";
            this.lblYCoor.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblYCoor, "Legt die Y-Koordinate des gewählten Punktes fest");
            // 
            // txtZCoor
            // 
            this.txtZCoor.BorderStyle = BorderStyle.FixedSingle;
            this.txtZCoor.Location = new Point(99, 105);
            this.txtZCoor.Name = "txtZCoor";
            this.txtZCoor.Size = new Size(101, 20);
            this.txtZCoor.TabIndex = 6;
            this.txtZCoor.Text = "txtZCoor";
            this.ttip.SetToolTip(this.txtZCoor, "Legt die Z-Koordinate des gewählten Punktes fest");
            // 
            // lblZCoor
            // 
            this.lblZCoor.BackColor = SystemColors.Window;
            this.lblZCoor.BorderStyle = BorderStyle.FixedSingle;
            this.lblZCoor.Location = new Point(0, 105);
            this.lblZCoor.Name = "lblZCoor";
            this.lblZCoor.Size = new Size(100, 20);
            this.lblZCoor.TabIndex = 14;
            this.lblZCoor.Text = "Z-Koordinate";
            this.lblZCoor.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblZCoor, "Legt die Z-Koordinate des gewählten Punktes fest");
            // 
            // btnPickCoords
            // 
            this.btnPickCoords.Image = (Image)resources.GetObject("btnPickCoords.Image");
            this.btnPickCoords.Location = new Point(174, 153);
            this.btnPickCoords.Name = "btnPickCoords";
            this.btnPickCoords.Size = new Size(26, 25);
            this.btnPickCoords.TabIndex = 7;
            this.ttip.SetToolTip(this.btnPickCoords, "Ändert die Position des Punktes durch Auswahl in der Zeichnung");
            this.btnPickCoords.Click += new EventHandler(this.btnPickCoords_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = SystemColors.Info;
            this.lblMessage.BorderStyle = BorderStyle.FixedSingle;
            this.lblMessage.Location = new Point(0, 153);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(153, 30);
            this.lblMessage.TabIndex = 15;
            this.lblMessage.Text = "Hilfspunkt an den Grenzen des sichtbaren Bereichs";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtSlope
            // 
            this.txtSlope.BorderStyle = BorderStyle.FixedSingle;
            this.txtSlope.Location = new Point(99, 129);
            this.txtSlope.Name = "txtSlope";
            this.txtSlope.Size = new Size(101, 20);
            this.txtSlope.TabIndex = 17;
            this.txtSlope.Text = "txtSlope";
            this.ttip.SetToolTip(this.txtSlope, "Legt die Neigung zum nächsten Punkt fest");
            // 
            // lblSlope
            // 
            this.lblSlope.BackColor = SystemColors.Window;
            this.lblSlope.BorderStyle = BorderStyle.FixedSingle;
            this.lblSlope.Location = new Point(0, 129);
            this.lblSlope.Name = "lblSlope";
            this.lblSlope.Size = new Size(100, 20);
            this.lblSlope.TabIndex = 16;
            this.lblSlope.Text = "Neigung";
            this.lblSlope.TextAlign = ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblSlope, "Legt die Neigung zum nächsten Punkt fest");
            // 
            // UsrCtrlTerrVert
            // 
            this.Controls.Add(this.txtSlope);
            this.Controls.Add(this.lblSlope);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnPickCoords);
            this.Controls.Add(this.txtZCoor);
            this.Controls.Add(this.lblZCoor);
            this.Controls.Add(this.txtYCoor);
            this.Controls.Add(this.lblYCoor);
            this.Controls.Add(this.txtXCoor);
            this.Controls.Add(this.lblXCoor);
            this.Controls.Add(this.txtHeight);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.txtOwnStation);
            this.Controls.Add(this.lblOwnStation);
            this.Controls.Add(this.txtStation);
            this.Controls.Add(this.lblStation);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDescription);
            this.Name = "UsrCtrlTerrVert";
            this.Size = new Size(200, 196);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public event PickVertexEventHandler PickVertex;

        /// <summary>
        /// Must be called before `DisplayVertex` or `StoreVertex`, because both dereference
        /// `_Opt.ITerr`.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
        }

        public short VertIndex
        {
            get
            {
                return _iVertexIndex;
            }

            // Changes only the index and leaves the cached vertex as it is, yet `StoreVertex`
            // writes to whatever index is set here.
            set
            {
                _iVertexIndex = value;
            }
        }

        /// <summary>
        /// Returns the station of the cached vertex; the assert checks for a selection in debug
        /// builds only.
        /// </summary>
        public double VertStation()
        {
            Debug.Assert(_iVertexIndex >= 0);
            return _TerrVertex.dStation;
        }

        public double VertHeight()
        {
            Debug.Assert(_iVertexIndex >= 0);
            return _TerrVertex.dZ;
        }

        /// <summary>
        /// `b2d` shows the single height field in place of X/Y/Z. In 2D the slope row moves up to y
        /// = 91, the button to 115 and the notice to 145. In 3D they return to 129, 153 and 153,
        /// and the button keeps its X position in both cases.
        /// </summary>
        private void SetVertexDimension(bool b2d)
        {
            this.lblHeight.Visible = b2d;
            this.txtHeight.Visible = b2d;
            this.lblXCoor.Visible = !b2d;
            this.txtXCoor.Visible = !b2d;
            this.lblYCoor.Visible = !b2d;
            this.txtYCoor.Visible = !b2d;
            this.lblZCoor.Visible = !b2d;
            this.txtZCoor.Visible = !b2d;
            var prevloc = btnPickCoords.Location.X;
            if (b2d)
            {
                lblSlope.Location = new System.Drawing.Point(0, ROW_HEIGHT * 4 + 15);
                txtSlope.Location = new System.Drawing.Point(txtSlope.Location.X, ROW_HEIGHT * 4 + 15);
                btnPickCoords.Location = new System.Drawing.Point(prevloc, 115);
                lblMessage.Location = new System.Drawing.Point(0, 145);
            }
            else
            {
                lblSlope.Location = new System.Drawing.Point(0, SLOPE_FIELDS_LOCATION_Y);
                txtSlope.Location = new System.Drawing.Point(txtSlope.Location.X, SLOPE_FIELDS_LOCATION_Y);
                btnPickCoords.Location = new System.Drawing.Point(prevloc, PICK_COORDS_BUTTON_LOCATION_Y);
                lblMessage.Location = new System.Drawing.Point(0, MESSAGE_LABEL_LOCATION_Y);
            }
        }

        private void EnableControls()
        {
            // With no selection all value fields are cleared and the notice is hidden, so nothing
            // stale remains from an earlier vertex.
            if (!_bHasSelection)
            {
                txtDescription.Text = "";
                txtHeight.Text = "";
                txtXCoor.Text = "";
                txtYCoor.Text = "";
                txtZCoor.Text = "";
                txtSlope.Text = "";
                lblMessage.Visible = false;
            }

            // Helper points (`bReal == 0`) stay read-only even when selected. Editing needs a
            // selection and a real point.
            var changeable = _TerrVertex.bReal != 0;
            var enable = _bHasSelection && changeable;
            Color enabledcolor;
            if (enable) enabledcolor = SystemColors.WindowText;
            else enabledcolor = SystemColors.GrayText;

            this.lblDescription.Enabled = _bHasSelection && changeable;
            this.txtDescription.ReadOnly = !enable;
            this.lblHeight.Enabled = _bHasSelection && changeable;
            this.txtHeight.ReadOnly = !enable;
            this.lblXCoor.Enabled = _bHasSelection && changeable;
            this.txtXCoor.ReadOnly = !enable;
            this.lblYCoor.Enabled = _bHasSelection && changeable;
            this.txtYCoor.ReadOnly = !enable;
            this.lblZCoor.Enabled = _bHasSelection && changeable;
            this.txtZCoor.ReadOnly = !enable;
            // The slope is only ever computed for display, so it stays read-only and grey in every
            // state.
            this.lblSlope.Enabled = false;
            this.txtSlope.ReadOnly = true;
            this.txtDescription.ForeColor = enabledcolor;
            this.txtHeight.ForeColor = enabledcolor;
            this.txtXCoor.ForeColor = enabledcolor;
            this.txtYCoor.ForeColor = enabledcolor;
            this.txtZCoor.ForeColor = enabledcolor;
            this.txtSlope.ForeColor = SystemColors.GrayText;
            this.txtDescription.BackColor = SystemColors.Window;
            this.txtHeight.BackColor = SystemColors.Window;
            this.txtXCoor.BackColor = SystemColors.Window;
            this.txtYCoor.BackColor = SystemColors.Window;
            this.txtZCoor.BackColor = SystemColors.Window;
            this.txtSlope.BackColor = SystemColors.Window;
            this.btnPickCoords.Enabled = _bHasSelection && changeable;
            EnableStation();
            EnableOwnStation();
        }

        private void EnableStation()
        {
            if (!_bHasSelection)
            {
                txtStation.Text = "";
                // `DisplayVertex` always resets both allow flags to false before it gets here, so
                // the assert holds on that path.
                Debug.Assert(!_bAllowStationChange);
            }

            if (_bAllowStationChange) this.txtStation.ForeColor = SystemColors.WindowText;
            else this.txtStation.ForeColor = SystemColors.GrayText;
            this.lblStation.Enabled = _bAllowStationChange;
            // Read-only unless a change is allowed and a vertex is selected; both operands are
            // always evaluated.
            this.txtStation.ReadOnly = !_bAllowStationChange | !_bHasSelection;
            this.txtStation.BackColor = SystemColors.Window;
        }

        private void EnableOwnStation()
        {
            if (!_bHasSelection)
            {
                txtOwnStation.Text = "";
                Debug.Assert(!_bAllowOwnStationChange);
            }

            if (_bAllowOwnStationChange) this.txtOwnStation.ForeColor = SystemColors.WindowText;
            else this.txtOwnStation.ForeColor = SystemColors.GrayText;
            this.lblOwnStation.Enabled = _bAllowOwnStationChange;
            this.txtOwnStation.ReadOnly = !_bAllowOwnStationChange | !_bHasSelection;
            this.txtOwnStation.BackColor = SystemColors.Window;
        }

        private void ShowVertMessage(bool bReal, bool bValid)
        {
            // The notice is hidden only for a real, valid point. If a point is both a helper and
            // invalid, the helper text is shown.
            var show = !(bReal && bValid);
            this.lblMessage.Visible = show;
            if (!bReal) this.lblMessage.Text = "Hilfspunkt an den Grenzen des sichtbaren Bereichs";
            else if (!bValid) this.lblMessage.Text = "Punkt konnte nicht verarbeitet werden";
        }

        private void btnPickCoords_Click(object sender, EventArgs e)
        {
            // The delegate is copied to a local so that a handler removed between the null test
            // and the call cannot cause a null call.
            var pickVertex = PickVertex;
            if (pickVertex != null) pickVertex(this, new EventArgs());
        }

        /// <summary>
        /// Rise over horizontal distance in the X/Y plane. Example: p0 (0,0,10) and p1 (3,4,11)
        /// give d = 5 and a result of 0.2. If both points share X and Y, d is 0 and the double
        /// division gives infinity or NaN.
        /// </summary>
        private object GetSlopeToOtherVertex(ref Interop.C123YardXRXLib.C123COMTerrainVertex p0, ref Interop.C123YardXRXLib.C123COMTerrainVertex p1)
        {
            var d = Math.Sqrt((p0.dX - p1.dX) * (p0.dX - p1.dX) + (p0.dY - p1.dY) * (p0.dY - p1.dY));
            return (p1.dZ - p0.dZ) / d;
        }
        /// <summary>
        /// Shows the vertex (index -1: none) of the active terrain: station, height (2D) or X/Y/Z
        /// (3D), the slope to the next vertex in percent, and a notice for helper or failed points.
        /// </summary>
        public void DisplayVertex(Interop.C123YardXRXLib.C123COMTerrainVertex vertex, short index)
        {
            // Both allow flags are reset on every call, so station editing is off after each
            // display.
            _iVertexIndex = index;
            _bHasSelection = index >= 0;
            _bAllowStationChange = false;
            _bAllowOwnStationChange = false;
            if (_bHasSelection)
            {
                _TerrVertex = vertex;
                // A `ThirdDimension` of 0 selects the 2D layout with the height field.
                bool b2d = _Opt.ITerr.ThirdDimension == 0;
                SetVertexDimension(b2d);
                txtDescription.Text = _Opt.ITerr.Description;
                txtStation.Text = vertex.dStation.ToString(C123SECTOPT.StationFormat);
                // Own station is counted from the terrain's first vertex. Example: first station
                // 100, this vertex 130 and own start 0 give 30. The field is blank when
                // `OwnStation` is 0.
                txtOwnStation.Text = _Opt.ITerr.OwnStation != 0 ? (vertex.dStation - _Opt.ITerr[0].dStation + _Opt.ITerr.OwnStartStation).ToString(C123SECTOPT.StationFormat) : "";
                txtHeight.Text = vertex.dZ.ToString(C123SECTOPT.CoordFormat);
                txtXCoor.Text = vertex.dX.ToString(C123SECTOPT.CoordFormat);
                txtYCoor.Text = vertex.dY.ToString(C123SECTOPT.CoordFormat);
                txtZCoor.Text = vertex.dZ.ToString(C123SECTOPT.CoordFormat);
                // The last vertex has no successor, so its slope field stays empty.
                if (index + 1 < _Opt.ITerr.VertexCount)
                {
                    var next = _Opt.ITerr[(short)(index + 1)];
                    // The slope ratio is turned into a percentage, so 0.2 is shown as "20.00".
                    txtSlope.Text = (Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(GetSlopeToOtherVertex(ref _TerrVertex, ref next)) * 100).ToString("#0.00");
                }
                else
                    txtSlope.Text = "";
                ShowVertMessage(vertex.bReal != 0, vertex.bValid != 0);
            }
            // Runs whether or not a vertex is selected, so clearing the selection also clears and
            // locks the fields.
            EnableControls();
        }

        /// <summary>Writes the edited height (2D) or coordinates (3D) back to the vertex; helper points are not changed.</summary>
        public void StoreVertex()
        {
            // Nothing is written when there is no selection, for a helper point, or when the index
            // is past the terrain's current vertex count.
            if (_iVertexIndex < 0 || _TerrVertex.bReal == 0 || _iVertexIndex >= _Opt.ITerr.VertexCount)
                return;
            // Unchanged fields are not written back, so the vertex keeps its full precision.
            if (txtHeight.Text == _TerrVertex.dZ.ToString(C123SECTOPT.CoordFormat) && txtXCoor.Text == _TerrVertex.dX.ToString(C123SECTOPT.CoordFormat)
                && txtYCoor.Text == _TerrVertex.dY.ToString(C123SECTOPT.CoordFormat) && txtZCoor.Text == _TerrVertex.dZ.ToString(C123SECTOPT.CoordFormat))
                return;
            if (_Opt.ITerr.ThirdDimension == 0)
                _Opt.ITerr.UpdateVertex3d(_iVertexIndex, _TerrVertex.dX, _TerrVertex.dY, Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtHeight.Text));
            else
                _Opt.ITerr.UpdateVertex3d(_iVertexIndex, Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtXCoor.Text), Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtYCoor.Text), Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtZCoor.Text));
            // The vertex is read back from the terrain so the cache and the next unchanged-text
            // test match the stored values.
            _TerrVertex = _Opt.ITerr[_iVertexIndex];
        }
    }
}
