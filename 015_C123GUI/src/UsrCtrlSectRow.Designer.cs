using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace C123GUI
{
	public partial class UsrCtrlSectRow : UserControl
	{

		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

///NOTE: The following procedure is required by the Windows Form Designer
///It can be modified using the Windows Form Designer.  
///Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.chkRowFrameTop = new System.Windows.Forms.CheckBox();
			this.chkRowFrameBottom = new System.Windows.Forms.CheckBox();
			this.lblFrame = new System.Windows.Forms.Label();
			this.chkRowFrameLeft = new System.Windows.Forms.CheckBox();
			this.chkRowFrameRight = new System.Windows.Forms.CheckBox();
			this.lblDecimals = new System.Windows.Forms.Label();
			this.txtRowHeight = new System.Windows.Forms.TextBox();
			this.lblRowHeight = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.cmbDecimals = new C123ComboBox();
			this.ttip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			//chkRowFrameTop
			//
			this.chkRowFrameTop.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkRowFrameTop.BackColor = System.Drawing.SystemColors.Control;
			this.chkRowFrameTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRowFrameTop.Location = new System.Drawing.Point(15, 68);
			this.chkRowFrameTop.Name = "chkRowFrameTop";
			this.chkRowFrameTop.Size = new System.Drawing.Size(170, 15);
			this.chkRowFrameTop.TabIndex = 7;
			this.ttip.SetToolTip(this.chkRowFrameTop, "Legt fest, ob die Linie der oberen Umrandung der Zeile gezeichnet werden soll");
			//
			//chkRowFrameBottom
			//
			this.chkRowFrameBottom.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkRowFrameBottom.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRowFrameBottom.Location = new System.Drawing.Point(15, 104);
			this.chkRowFrameBottom.Name = "chkRowFrameBottom";
			this.chkRowFrameBottom.Size = new System.Drawing.Size(170, 15);
			this.chkRowFrameBottom.TabIndex = 10;
			this.ttip.SetToolTip(this.chkRowFrameBottom, "Legt fest, ob die Linie der unteren Umrandung der Zeile gezeichnet werden soll");
			//
			//lblFrame
			//
			this.lblFrame.BackColor = System.Drawing.SystemColors.Control;
			this.lblFrame.Location = new System.Drawing.Point(15, 81);
			this.lblFrame.Name = "lblFrame";
			this.lblFrame.Size = new System.Drawing.Size(170, 23);
			this.lblFrame.TabIndex = 11;
			this.lblFrame.Text = "Umrandung";
			this.lblFrame.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//chkRowFrameLeft
			//
			this.chkRowFrameLeft.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkRowFrameLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRowFrameLeft.Location = new System.Drawing.Point(0, 68);
			this.chkRowFrameLeft.Name = "chkRowFrameLeft";
			this.chkRowFrameLeft.Size = new System.Drawing.Size(15, 51);
			this.chkRowFrameLeft.TabIndex = 8;
			this.ttip.SetToolTip(this.chkRowFrameLeft, "Legt fest, ob die Linie der linken Umrandung der Zeile gezeichnet werden soll");
			//
			//chkRowFrameRight
			//
			this.chkRowFrameRight.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkRowFrameRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRowFrameRight.Location = new System.Drawing.Point(185, 68);
			this.chkRowFrameRight.Name = "chkRowFrameRight";
			this.chkRowFrameRight.Size = new System.Drawing.Size(15, 51);
			this.chkRowFrameRight.TabIndex = 9;
			this.ttip.SetToolTip(this.chkRowFrameRight, "Legt fest, ob die Linie der rechten Umrandung der Zeile gezeichnet werden soll");
			//
			//lblDecimals
			//
			this.lblDecimals.BackColor = System.Drawing.SystemColors.Window;
			this.lblDecimals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDecimals.Location = new System.Drawing.Point(0, 43);
			this.lblDecimals.Name = "lblDecimals";
			this.lblDecimals.Size = new System.Drawing.Size(100, 20);
			this.lblDecimals.TabIndex = 5;
			this.lblDecimals.Text = "Dezimalstellen";
			this.lblDecimals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblDecimals, "Legt die Anzahl der Dezimalstellen der gewählten Zeile fest (wenn anwendbar)");
			//
			//txtRowHeight
			//
			this.txtRowHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtRowHeight.Location = new System.Drawing.Point(99, 24);
			this.txtRowHeight.Name = "txtRowHeight";
			this.txtRowHeight.Size = new System.Drawing.Size(101, 20);
			this.txtRowHeight.TabIndex = 4;
			this.txtRowHeight.Text = "txtRowHeight";
			this.ttip.SetToolTip(this.txtRowHeight, "Legt die Höhe der gewählten Zeile fest");
			//
			//lblRowHeight
			//
			this.lblRowHeight.BackColor = System.Drawing.SystemColors.Window;
			this.lblRowHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblRowHeight.Location = new System.Drawing.Point(0, 24);
			this.lblRowHeight.Name = "lblRowHeight";
			this.lblRowHeight.Size = new System.Drawing.Size(100, 20);
			this.lblRowHeight.TabIndex = 3;
			this.lblRowHeight.Text = "Zeilenhöhe";
			this.lblRowHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblRowHeight, "Legt die Höhe der gewählten Zeile fest");
			//
			//txtTitle
			//
			this.txtTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtTitle.Location = new System.Drawing.Point(99, 0);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(101, 20);
			this.txtTitle.TabIndex = 2;
			this.txtTitle.Text = "txtTitle";
			this.ttip.SetToolTip(this.txtTitle, "Legt die Bezeichnung der gewählten Zeile fest");
			//
			//lblTitle
			//
			this.lblTitle.BackColor = System.Drawing.SystemColors.Window;
			this.lblTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(100, 20);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "Titel";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblTitle, "Legt die Bezeichnung der gewählten Zeile fest");
			//
			//cmbDecimals
			//
			this.cmbDecimals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDecimals.DropDownWidth = 101;
			this.cmbDecimals.Items.AddRange(new object[] {
	"0",
	"0.0",
	"0.00",
	"0.000",
	"0.0000",
	"0.00000",
	"0.000000",
	"0.0000000",
	"0.00000000"
});
			this.cmbDecimals.Location = new System.Drawing.Point(99, 42);
			this.cmbDecimals.MaxDropDownItems = 12;
			this.cmbDecimals.Name = "cmbDecimals";
			this.cmbDecimals.Size = new System.Drawing.Size(101, 21);
			this.cmbDecimals.TabIndex = 6;
			this.ttip.SetToolTip(this.cmbDecimals, "Legt die Anzahl der Dezimalstellen der gewählten Zeile fest (wenn anwendbar)");
			//
			//UsrCtrlSectRow
			//
			this.Controls.Add(this.lblDecimals);
			this.Controls.Add(this.txtRowHeight);
			this.Controls.Add(this.lblRowHeight);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.chkRowFrameRight);
			this.Controls.Add(this.chkRowFrameLeft);
			this.Controls.Add(this.chkRowFrameBottom);
			this.Controls.Add(this.chkRowFrameTop);
			this.Controls.Add(this.lblFrame);
			this.Controls.Add(this.cmbDecimals);
			this.Name = "UsrCtrlSectRow";
			this.Size = new System.Drawing.Size(200, 120);
			this.ResumeLayout(false);
		}

		internal virtual CheckBox chkRowFrameTop
		{
			get
			{
				return _chkRowFrameTop;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_chkRowFrameTop = value;
			}
		}
		[AccessedThroughProperty("chkRowFrameTop")]
		private CheckBox _chkRowFrameTop;

		internal virtual CheckBox chkRowFrameBottom
		{
			get
			{
				return _chkRowFrameBottom;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_chkRowFrameBottom = value;
			}
		}
		[AccessedThroughProperty("chkRowFrameBottom")]
		private CheckBox _chkRowFrameBottom;

		internal virtual Label lblDecimals
		{
			get
			{
				return _lblDecimals;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblDecimals = value;
			}
		}
		[AccessedThroughProperty("lblDecimals")]
		private Label _lblDecimals;

		internal virtual TextBox txtRowHeight
		{
			get
			{
				return _txtRowHeight;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtRowHeight = value;
			}
		}
		[AccessedThroughProperty("txtRowHeight")]
		private TextBox _txtRowHeight;

		internal virtual Label lblRowHeight
		{
			get
			{
				return _lblRowHeight;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblRowHeight = value;
			}
		}
		[AccessedThroughProperty("lblRowHeight")]
		private Label _lblRowHeight;

		internal virtual TextBox txtTitle
		{
			get
			{
				return _txtTitle;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtTitle = value;
			}
		}
		[AccessedThroughProperty("txtTitle")]
		private TextBox _txtTitle;

		internal virtual Label lblTitle
		{
			get
			{
				return _lblTitle;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitle = value;
			}
		}
		[AccessedThroughProperty("lblTitle")]
		private Label _lblTitle;

		internal virtual C123ComboBox cmbDecimals
		{
			get
			{
				return _cmbDecimals;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_cmbDecimals = value;
			}
		}
		[AccessedThroughProperty("cmbDecimals")]
		private C123ComboBox _cmbDecimals;

		internal virtual CheckBox chkRowFrameLeft
		{
			get
			{
				return _chkRowFrameLeft;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_chkRowFrameLeft = value;
			}
		}
		[AccessedThroughProperty("chkRowFrameLeft")]
		private CheckBox _chkRowFrameLeft;

		internal virtual CheckBox chkRowFrameRight
		{
			get
			{
				return _chkRowFrameRight;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_chkRowFrameRight = value;
			}
		}
		[AccessedThroughProperty("chkRowFrameRight")]
		private CheckBox _chkRowFrameRight;

		internal virtual Label lblFrame
		{
			get
			{
				return _lblFrame;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblFrame = value;
			}
		}
		[AccessedThroughProperty("lblFrame")]
		private Label _lblFrame;
		internal virtual ToolTip ttip
		{
			get
			{
				return _ttip;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ttip = value;
			}
		}
		[AccessedThroughProperty("ttip")]
		private ToolTip _ttip;
	}
}
