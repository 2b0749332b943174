/*
 * Wraps a details-view ListView, a title label and four image buttons into one reusable list of
 * station/value rows. The control edits nothing itself. Each button click and each selection
 * change is re-raised as the control's own event, and the hosting form does adds, removals and
 * drawing picks through Items. Before a selection change is re-raised, the remove and pick buttons
 * are enabled or disabled from the current row and selection counts. Designer-visible properties
 * map onto the header texts, column widths, column count and vertical slot of each button, and
 * setting Enabled also recolours the rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
namespace WELBEBEX {
	//----------------------------------------------------------------------------------------------------
	// CUsrStationValueList ----------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------
	[ComVisible( false )]
	public class CUsrStationValueList : UserControl {
		//----------------------------------------------------------------------------------------------------
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.ColumnHeader clhStation;
		private System.Windows.Forms.ColumnHeader clhValue;
		internal System.Windows.Forms.Button btnAddVertex;
		internal System.Windows.Forms.Button btnRemoveVertex;
		private System.Windows.Forms.ToolTip ttip;
		internal System.Windows.Forms.Button btnAddPolyline;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem mnuItemSelectAll;
		public System.Windows.Forms.Button btnPickFromDrawing;
		/// <summary>
		/// Owns the tooltip, so Dispose releases it together with this container.
		/// </summary>
		private System.ComponentModel.IContainer components;
		//----------------------------------------------------------------------------------------------------
		public CUsrStationValueList() {
			InitializeComponent();
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		protected override void Dispose( bool disposing ) {
			// Contained components are released only on an explicit Dispose; on the finalizer path
			// only the base is run.
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		//----------------------------------------------------------------------------------------------------
		// Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container( );
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( CUsrStationValueList ) );
			this.listView = new System.Windows.Forms.ListView( );
			this.clhStation = new System.Windows.Forms.ColumnHeader( );
			this.clhValue = new System.Windows.Forms.ColumnHeader( );
			this.contextMenu = new System.Windows.Forms.ContextMenu( );
			this.mnuItemSelectAll = new System.Windows.Forms.MenuItem( );
			this.lblText = new System.Windows.Forms.Label( );
			this.btnAddVertex = new System.Windows.Forms.Button( );
			this.btnRemoveVertex = new System.Windows.Forms.Button( );
			this.ttip = new System.Windows.Forms.ToolTip( this.components );
			this.btnAddPolyline = new System.Windows.Forms.Button( );
			this.btnPickFromDrawing = new System.Windows.Forms.Button( );
			this.SuspendLayout( );
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listView.Columns.AddRange( new System.Windows.Forms.ColumnHeader [] {
						this.clhStation,
						this.clhValue} );
			this.listView.ContextMenu = this.contextMenu;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point( 0, 18 );
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size( 200, 259 );
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler( this.listView_SelectedIndexChanged );
			// 
			// clhStation
			// 
			this.clhStation.Text = "Station";
			// 
			// clhValue
			// 
			this.clhValue.Text = "Wert";
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem [] {
						this.mnuItemSelectAll} );
			// 
			// mnuItemSelectAll
			// 
			this.mnuItemSelectAll.Index = 0;
			this.mnuItemSelectAll.Text = "Alles Markieren";
			this.mnuItemSelectAll.Click += new System.EventHandler( this.mnuItemSelectAll_Click );
			// 
			// lblText
			// 
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size( 200, 16 );
			this.lblText.TabIndex = 1;
			this.lblText.Text = "lblText";
			// 
			// btnAddVertex
			// 
			this.btnAddVertex.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddVertex.Image = ( (System.Drawing.Image) ( resources.GetObject( "btnAddVertex.Image" ) ) );
			this.btnAddVertex.Location = new System.Drawing.Point( 207, 223 );
			this.btnAddVertex.Name = "btnAddVertex";
			this.btnAddVertex.Size = new System.Drawing.Size( 26, 25 );
			this.btnAddVertex.TabIndex = 1;
			this.ttip.SetToolTip( this.btnAddVertex, "Hinzufügen" );
			this.btnAddVertex.Click += new System.EventHandler( this.btnAddVertex_Click );
			// 
			// btnRemoveVertex
			// 
			this.btnRemoveVertex.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemoveVertex.Enabled = false;
			this.btnRemoveVertex.Image = ( (System.Drawing.Image) ( resources.GetObject( "btnRemoveVertex.Image" ) ) );
			this.btnRemoveVertex.Location = new System.Drawing.Point( 207, 253 );
			this.btnRemoveVertex.Name = "btnRemoveVertex";
			this.btnRemoveVertex.Size = new System.Drawing.Size( 26, 25 );
			this.btnRemoveVertex.TabIndex = 2;
			this.ttip.SetToolTip( this.btnRemoveVertex, "Löschen" );
			this.btnRemoveVertex.Click += new System.EventHandler( this.btnRemoveVertex_Click );
			// 
			// btnAddPolyline
			// 
			this.btnAddPolyline.Anchor = ( (System.Windows.Forms.AnchorStyles)
				( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnAddPolyline.Image = ( (System.Drawing.Image)( resources.GetObject( "btnAddPolyline.Image" ) ) );
			this.btnAddPolyline.Location = new System.Drawing.Point( 207, 193 );
			this.btnAddPolyline.Name = "btnAddPolyline";
			this.btnAddPolyline.Size = new System.Drawing.Size( 26, 25 );
			this.btnAddPolyline.TabIndex = 3;
			this.ttip.SetToolTip( this.btnAddPolyline, "Aus 2d/3d Polylinie hinzufügen" );
			this.btnAddPolyline.Click += new System.EventHandler( this.btnAddPolyline_Click );
			// 
			// btnPickFromDrawing
			// 
			this.btnPickFromDrawing.Anchor = ( (System.Windows.Forms.AnchorStyles)
				( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnPickFromDrawing.Enabled = false;
			this.btnPickFromDrawing.Image = ( (System.Drawing.Image)( resources.GetObject( "btnPickFromDrawing.Image" ) ) );
			this.btnPickFromDrawing.Location = new System.Drawing.Point( 207, 163 );
			this.btnPickFromDrawing.Name = "btnPickFromDrawing";
			this.btnPickFromDrawing.Size = new System.Drawing.Size( 26, 25 );
			this.btnPickFromDrawing.TabIndex = 4;
			this.ttip.SetToolTip( this.btnPickFromDrawing, "Durch Anwahl in der Zeichnung ändern" );
			this.btnPickFromDrawing.Click += new System.EventHandler( this.btnPickFromDrawing_Click );
			// 
			// StationValueList
			// 
			this.Controls.AddRange( new System.Windows.Forms.Control [] {
						this.btnPickFromDrawing,
						this.btnAddPolyline,
						this.btnAddVertex,
						this.btnRemoveVertex,
						this.lblText,
						this.listView} );
			this.Name = "CUsrStationValueList";
			this.Size = new System.Drawing.Size( 234, 279 );
			this.ResumeLayout( false );
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		private void OnSelectedIndexChanged( EventArgs e ) {
			// Removal needs at least one selected row and more than one row in the list, so with a
			// single row the button stays disabled even when that row is selected. Picking from
			// the drawing needs exactly one selected row, matching SelectedItem and SelectedIndex.
			btnRemoveVertex.Enabled = listView.Items.Count > 1 && listView.SelectedItems.Count > 0;
			btnPickFromDrawing.Enabled = listView.SelectedItems.Count == 1;
			// Button states are updated before subscribers run, so handlers already see the states
			// for the new selection.
			if( SelectedIndexChanged != null ) {
				SelectedIndexChanged( this, e );
			}
		}
		private void listView_SelectedIndexChanged( object sender, EventArgs e ) {
			// Forwards the inner list's event so button states are refreshed on every selection
			// change, including changes made by SelectedIndex and the select-all menu.
			OnSelectedIndexChanged( e );
		}
		//----------------------------------------------------------------------------------------------------
		public event EventHandler SelectedIndexChanged;
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public event EventHandler AddButtonClick;
		private void btnAddVertex_Click( object sender, EventArgs e ) {
			// Only raises AddButtonClick; a subscriber has to add the row itself through Items.
			if( AddButtonClick != null ) {
				AddButtonClick( this, e );
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public event EventHandler RemoveButtonClick;
		private void btnRemoveVertex_Click( object sender, EventArgs e ) {
			// Only raises RemoveButtonClick; the selected rows stay in the list unless a
			// subscriber removes them.
			if( RemoveButtonClick != null ) {
				RemoveButtonClick( this, e );
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public event EventHandler AddPolylineButtonClick;
		private void btnAddPolyline_Click( object sender, EventArgs e ) {
			if( AddPolylineButtonClick != null ) {
				AddPolylineButtonClick( this, e );
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public event EventHandler PickFromDwgButtonClick;
		private void btnPickFromDrawing_Click( object sender, EventArgs e ) {
			if( PickFromDwgButtonClick != null ) {
				PickFromDwgButtonClick( this, e );
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------

		[ Category( "Appearance" ), Description( "The title of the List" ),
		  DefaultValue( "UsrStationValueList" ) ]
		public string Title {
			get { return lblText.Text; }
			set { lblText.Text = value; }
		}
		[ Category( "Appearance" ), Description( "The number of columns of the List" ),
		DefaultValue( "2" ) ]
		public int ColumnCount {
			get { return listView.Columns.Count; }
			set {
				// Columns are trimmed from the end, so lowering the count drops the third column
				// first, then the value and station columns. Raising it appends headers with empty
				// text and default width, which for index 2 only HeaderText2 and ColumnWidth2
				// reach.
				while( listView.Columns.Count > value ) {
					listView.Columns.RemoveAt( listView.Columns.Count - 1 );
				}
				while( listView.Columns.Count < value ) {
					ColumnHeader h = new ColumnHeader();
					listView.Columns.Add( h );
				}
			}
		}
		[ Category( "Appearance" ), Description( "Header text of the first column" ),
		DefaultValue( "Station" ) ]
		public string HeaderText0 {
			get { return clhStation.Text; }
			set { clhStation.Text = value; }
		}
		[ Category( "Appearance" ), Description( "Header text of the second column" ),
		DefaultValue( "Wert" ) ]
		public string HeaderText1 {
			get { return clhValue.Text; }
			set { clhValue.Text = value; }
		}
		[ Category( "Appearance" ), Description( "Header text of the third column" ),
		DefaultValue( "Wert" ) ]
		public string HeaderText2 {
			get {
				// With fewer than three columns there is no third header, so the getter yields an
				// empty string and the setter below does nothing.
				if( listView.Columns.Count < 3 )
					return "";

				ColumnHeader h = listView.Columns[ 2 ];
				if( h == null ) {
					return "";
				}
				return h.Text;
			}
			set {
				if( listView.Columns.Count < 3 )
					return;

				ColumnHeader h = listView.Columns[ 2 ];
				if( h == null ) {
					return;
				}
				h.Text = value;
			}
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Appearance" ), Description( "Width of the first column" ),
		DefaultValue( "60" ) ]
		public int ColumnWidth0 {
			get { return clhStation.Width; }
			set { clhStation.Width = value; }
		}
		[ Category( "Appearance" ), Description( "Width of the second column" ),
		DefaultValue( "60" ) ]
		public int ColumnWidth1 {
			get { return clhValue.Width; }
			set { clhValue.Width = value; }
		}
		[ Category( "Appearance" ), Description( "Width of the third column" ),
		DefaultValue( "60" ) ]
		public int ColumnWidth2 {
			get {
				// Reports 0 and ignores writes while fewer than three columns exist; add the
				// column through ColumnCount before setting its width.
				if( listView.Columns.Count < 3 )
					return 0;

				ColumnHeader h = listView.Columns[ 2 ];
				if( h == null ) {
					return 0;
				}
				return h.Width;
			}
			set {
				if( listView.Columns.Count < 3 )
					return;

				ColumnHeader h = listView.Columns[ 2 ];
				if( h == null ) {
					return;
				}
				h.Width = value;
			}
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Buttons" ), Description( "Y-Order of the 'Remove Vertex' button; 0 is at the bottom of the control" ),
		  DefaultValue( "0" ) ]
		public int YOrderRemoveVertexButton {
			// Slot numbers count up from the bottom in steps of 30 pixels, with 26 pixels below
			// slot 0. With the designer height of 279 and the button at Y 253 this gives (279 -
			// 253 - 26) / 30 = 0, and the add-vertex, polyline and pick buttons at Y 223, 193 and
			// 163 give 1, 2 and 3. Integer division truncates positions that are off the grid.
			get { return ( this.Size.Height - btnRemoveVertex.Location.Y - 26 ) / 30; }
			set {
				// The position comes from the current height, so after that the button follows a
				// resize only through its bottom anchor; for example, slot 2 at height 279 puts
				// the button at 279 - 86 = 193.
				int y = this.Size.Height - ( 26 + ( value * 30 ) );
				Point pt = new Point( btnRemoveVertex.Location.X, y );
				btnRemoveVertex.Location = pt;
			}
		}
		[ Category( "Buttons" ), Description( "Y-Order of the 'Add Vertex' button; 0 is at the bottom of the control" ),
		  DefaultValue( "1" ) ]
		public int YOrderAddVertexButton {
			// Same slot arithmetic as YOrderRemoveVertexButton, applied to the add-vertex button.
			get { return ( this.Size.Height - btnAddVertex.Location.Y - 26 ) / 30; }
			set {
				int y = this.Size.Height - ( 26 + ( value * 30 ) );
				Point pt = new Point( btnAddVertex.Location.X, y );
				btnAddVertex.Location = pt;
			}
		}
		[ Category( "Buttons" ), Description( "Y-Order of the 'Add Polyline' button; 0 is at the bottom of the control" ),
		  DefaultValue( "2" ) ]
		public int YOrderAddPolylineButton {
			get { return ( this.Size.Height - btnAddPolyline.Location.Y - 26 ) / 30; }
			set {
				int y = this.Size.Height - ( 26 + ( value * 30 ) );
				Point pt = new Point( btnAddPolyline.Location.X, y );
				btnAddPolyline.Location = pt;
			}
		}
		[ Category( "Buttons" ), Description( "Y-Order of the 'Pick From Drawing' button; 0 is at the bottom of the control" ),
		  DefaultValue( "0" ) ]
		public int YOrderPickFromDwgButton {
			// Same arithmetic; the designer places this button at Y 163, which reads as slot 3.
			get { return ( this.Size.Height - btnPickFromDrawing.Location.Y - 26 ) / 30; }
			set {
				int y = this.Size.Height - ( 26 + ( value * 30 ) );
				Point pt = new Point( btnPickFromDrawing.Location.X, y );
				btnPickFromDrawing.Location = pt;
			}
		}
		//----------------------------------------------------------------------------------------------------
		public ListView.ListViewItemCollection Items {
			// Returns the inner list's live collection, so changes made through it show up
			// directly. Row colours are not adjusted, so call CheckItemBkColor after adding rows
			// while disabled.
			get { return listView.Items; }
		}
		//----------------------------------------------------------------------------------------------------
		public ListView.SelectedListViewItemCollection SelectedItems {
			get { return listView.SelectedItems; }
		}
		public ListViewItem SelectedItem {
			get {
				// Null unless exactly one row is selected, so a multi-selection is treated like no
				// selection.
				if( listView.SelectedItems.Count != 1 ) {
					return null;
				} else {
					Debug.Assert( listView.SelectedItems[ 0 ] != null );
					return listView.SelectedItems[ 0 ];
				}
			}
		}
		public int SelectedIndex {
			get {
				// Returns -1 both for no selection and for a multi-selection.
				if( listView.SelectedItems.Count != 1 ) {
					return -1;
				} else
					return listView.SelectedIndices[ 0 ];
			}
			set {
				// The previous selection is cleared first, so assigning -1 or an index outside the
				// list leaves nothing selected rather than keeping the old row.
				listView.SelectedItems.Clear();
				if( value == -1 )
					return;
				ListViewItem lvi;
				try {
					// An index outside 0..Count-1 throws here and is swallowed, so the setter ends
					// with no row selected.
					lvi = listView.Items[ value ];
				} catch {
					return;
				}
				if( lvi == null )
					return;
				try {
					lvi.Selected = true;
				} catch( Exception ex ) {
					Debug.WriteLine( ex.ToString() );
				}
			}
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Buttons" ),
			Description( "The 'Add Vertex' button" ) ]
		public Button AddVertexButton {
			get { return btnAddVertex; }
			// Replaces only the field. The new button is not added to Controls here and its Click
			// is not connected to btnAddVertex_Click, while the slot properties act on whichever
			// button the field holds.
			set { btnAddVertex = value; }
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Buttons" ),
			Description( "The 'Remove Vertex' button" ) ]
		public Button RemoveVertexButton {
			get { return btnRemoveVertex; }
			// As with AddVertexButton, only the field changes; OnSelectedIndexChanged then enables
			// or disables the replacement.
			set { btnRemoveVertex = value; }
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Buttons" ),
			Description( "The 'Pick Vertex from Drawing' button" ) ]
		public Button PickVertexFromDwgButton {
			get { return btnPickFromDrawing; }
			set { btnPickFromDrawing = value; }
		}
		//----------------------------------------------------------------------------------------------------
		[ Category( "Buttons" ),
			Description( "The 'Add Polyline from Drawing' button" ) ]
		public Button AddPolylineButton {
			get { return btnAddPolyline; }
			set { btnAddPolyline = value; }
		}
		//----------------------------------------------------------------------------------------------------
		// enabled / disabled
		public new bool Enabled {
			get { return base.Enabled; }
			set {
				// Enabled hides rather than overrides the base member, so the recolouring runs
				// only when the property is set through this type. Setting it through a Control
				// reference changes the state without recolouring rows.
				base.Enabled = value;
				CheckItemBkColor();
			}
		}
		//----------------------------------------------------------------------------------------------------
		public void BeginUpdate() {
			// Suspends redrawing of the inner list during bulk changes to Items; pair each call
			// with EndUpdate.
			listView.BeginUpdate();
		}
		public void EndUpdate() {
			listView.EndUpdate();
		}
		//----------------------------------------------------------------------------------------------------
		public void CheckItemBkColor() {
			// Enabled here reads the base state, so rows get the window colour when enabled and
			// the grey control colour when disabled. Rows added later keep their own colour until
			// this runs again.
			Color bkColor = Enabled ? SystemColors.Window : SystemColors.Control;
			for( int i = 0 ; i < listView.Items.Count ; i++ ) {
				listView.Items[ i ].BackColor = bkColor;
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------

		private void mnuItemSelectAll_Click( object sender, EventArgs e ) {
			// Each row's Selected change raises the inner selection event, so the button states
			// end up computed for the full selection.
			foreach( ListViewItem i in listView.Items ) {
				i.Selected = true;
			}
		}
	}
}
