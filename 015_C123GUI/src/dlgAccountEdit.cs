/*
 * Modal dialog for editing a position number and its text. Execute fills the two text boxes from
 * the caller's strings and shows the form. It writes the edited texts back into the same ref
 * arguments only when the dialog closes with OK. The OK and Cancel buttons carry DialogResult
 * values, so clicking either one closes the dialog without any handler code.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace C123GUI
{
public class dlgAccountEdit : Form
{
	private IContainer components;

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	
	private Label _Label1;

	internal virtual Label Label1
	{
		get
		{
			return _Label1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_Label1 = value;
		}
	}

	private Label _Label2;

	internal virtual Label Label2
	{
		get
		{
			return _Label2;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_Label2 = value;
		}
	}


	private TextBox _txtPosNr;

	internal virtual TextBox txtPosNr
	{
		get
		{
			return _txtPosNr;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtPosNr = value;
		}
	}

	private TextBox _txtPosDescr;

	internal virtual TextBox txtPosDescr
	{
		get
		{
			return _txtPosDescr;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtPosDescr = value;
		}
	}

	private Button _btnOk;

	internal virtual Button btnOk
	{
		get
		{
			return _btnOk;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_btnOk = value;
		}
	}

	private Button _btnCancel;

	internal virtual Button btnCancel
	{
		get
		{
			return _btnCancel;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_btnCancel = value;
		}
	}



	/// <summary>
	/// The placeholder texts "TextBox1" and "TextBox2" are always overwritten by Execute before the
	/// dialog is shown.
	/// </summary>
	[DebuggerStepThrough()]
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dlgAccountEdit));
		this.Label1 = new System.Windows.Forms.Label();
		this.Label2 = new System.Windows.Forms.Label();
		this.txtPosNr = new System.Windows.Forms.TextBox();
		this.txtPosDescr = new System.Windows.Forms.TextBox();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.SuspendLayout();
		
		Label1.Location = new System.Drawing.Point(18, 22);
		Label1.Name = "Label1";
		Label1.Size = new System.Drawing.Size(127, 20);
		Label1.TabIndex = 0;
		Label1.Text = "Positionsnummer:";
		Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

		Label2.Location = new System.Drawing.Point(18, 58);
		Label2.Name = "Label2";
		Label2.Size = new System.Drawing.Size(127, 20);
		Label2.TabIndex = 1;
		Label2.Text = "Positionstext:";
		Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

		txtPosNr.Location = new System.Drawing.Point(135, 22);
		txtPosNr.Name = "txtPosNr";
		txtPosNr.TabIndex = 0;
		txtPosNr.Text = "TextBox1";

		txtPosDescr.Location = new System.Drawing.Point(135, 58);
		txtPosDescr.Name = "txtPosDescr";
		txtPosDescr.Size = new System.Drawing.Size(298, 20);
		txtPosDescr.TabIndex = 1;
		txtPosDescr.Text = "TextBox2";

		btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		btnOk.Location = new System.Drawing.Point(471, 12);
		btnOk.Name = "btnOk";
		btnOk.TabIndex = 2;
		btnOk.Text = "OK";

		btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		btnCancel.Location = new System.Drawing.Point(471, 43);
		btnCancel.Name = "btnCancel";
		btnCancel.TabIndex = 3;
		btnCancel.Text = "Abbrechen";

		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(559, 99);
		this.Controls.AddRange(new System.Windows.Forms.Control[]{this.btnCancel, this.btnOk, this.txtPosDescr, this.txtPosNr, this.Label2, this.Label1});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
		this.Name = "dlgAccountEdit";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Position bearbeiten";
		this.ResumeLayout(false);
	}
	
	 		 
	public dlgAccountEdit() : base()
	{
		InitializeComponent();
	}

	public bool Execute(ref string strPosNr, ref string strDescr)
	{
		var with_1 = this;
		with_1.txtPosNr.Text = strPosNr;
		with_1.txtPosDescr.Text = strDescr;
		// ShowDialog blocks until a button with a DialogResult or the window's close box ends the
		// dialog. Closing through the title bar yields Cancel, so the ref strings keep the
		// caller's values and false is returned.
		DialogResult Res = with_1.ShowDialog();

		if (Res == DialogResult.OK)
		{
			strPosNr = with_1.txtPosNr.Text;
			strDescr = with_1.txtPosDescr.Text;
			return true;
		}
		else
		{
			return false;
		}
	}
}

}
