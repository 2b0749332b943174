/*
 * Shows and edits whether the active axis draws its gradient spiders, and offers a button that
 * moves them. DisplayData copies DrawGradientSpiders into the check box and StoreData writes it
 * back, so toggling the box changes nothing until StoreData runs. The move button instead acts on
 * the axis at once through CRoadAxis.MoveGradientSpiders. Initialize must supply the ComManager
 * before any of these is called, because each one dereferences it.
 */
namespace WELBEBEX
{
  public class CUsrAxisGradientSpider : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.PictureBox picGradientSpider;
    private System.Windows.Forms.Button btnMove;
    private System.Windows.Forms.ToolTip ToolTip;
    private System.Windows.Forms.CheckBox chkDraw;
    private System.ComponentModel.IContainer components;
    private ComManager m_pComMgr;

    public CUsrAxisGradientSpider()
      {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      }

		// Clean up any resources being used.
    protected override void Dispose( bool disposing )
      {
      if( disposing )
        {
        if(components != null)
          {
          components.Dispose();
          }
        }
      base.Dispose( disposing );
      }

    //*******************************************************************************
    // Originalcodegenerierung
    void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CUsrAxisGradientSpider));
      this.picGradientSpider = new System.Windows.Forms.PictureBox();
      this.btnMove = new System.Windows.Forms.Button();
      this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.chkDraw = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
			// 
			// picGradientSpider
			// 
			this.picGradientSpider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picGradientSpider.Image = ((System.Drawing.Image)(resources.GetObject("picGradientSpider.Image")));
			this.picGradientSpider.Location = new System.Drawing.Point(2, 2);
			this.picGradientSpider.Name = "picGradientSpider";
			this.picGradientSpider.Size = new System.Drawing.Size(94, 48);
			this.picGradientSpider.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picGradientSpider.TabIndex = 0;
			this.picGradientSpider.TabStop = false;
			this.ToolTip.SetToolTip(this.picGradientSpider, "Gradientenkrallen: verschieben und Sichtbarkeit steuern");
			// 
			// btnMove
			// 
			this.btnMove.Image = ((System.Drawing.Image)(resources.GetObject("btnMove.Image")));
			this.btnMove.Location = new System.Drawing.Point(104, 13);
			this.btnMove.Name = "btnMove";
			this.btnMove.Size = new System.Drawing.Size(26, 25);
			this.btnMove.TabIndex = 1;
			this.ToolTip.SetToolTip(this.btnMove, "Verschiebt die gewählten Gradientenkrallen");
			this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
			// 
			// chkDraw
			// 
			this.chkDraw.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDraw.Location = new System.Drawing.Point(8, 50);
			this.chkDraw.Name = "chkDraw";
			this.chkDraw.TabIndex = 2;
			this.chkDraw.Text = "anzeigen";
			this.ToolTip.SetToolTip(this.chkDraw, "Gibt an, ob die Gradientenkrallen gezeichnet werden sollen");
			// 
			// CUsrAxisGradientSpider
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                 this.chkDraw,
                                                                 this.btnMove,
                                                                 this.picGradientSpider});
			this.Name = "CUsrAxisGradientSpider";
			this.Size = new System.Drawing.Size(135, 73);
			this.ResumeLayout(false);

    }

    //*******************************************************************************
    // Funktion:    Initialize
    //
    // Zweck:       Steuert die Zuordnung zur Mutterklasse, So muss diese Klasse
    //              keinen Send-Message Typ aufrufen.
    //*******************************************************************************
    public void Initialize(ComManager pComMgr)
      {
      m_pComMgr = pComMgr;
      }
      
    //*******************************************************************************
    // Funktion:    DisplayData
    //*******************************************************************************
    public void DisplayData()
      {
      CRoadAxis pAxis = m_pComMgr.GetActiveAxis();
      // Each call reads the active axis anew, so DisplayData and StoreData must run while the same
      // axis is active, or the flag is stored on a different axis.
      chkDraw.Checked = pAxis.DrawGradientSpiders;
      }

    //*******************************************************************************
    // Funktion:    StoreData
    //*******************************************************************************
    public void StoreData()
      {
      CRoadAxis pAxis = m_pComMgr.GetActiveAxis();
      pAxis.DrawGradientSpiders = chkDraw.Checked;
      }
      
    //*******************************************************************************
    // Gradientenkrallen bewegen
    private void btnMove_Click(object sender, System.EventArgs e)
      {
      CRoadAxis pAxis = m_pComMgr.GetActiveAxis();
      // The form hosting this control is passed on to the axis together with the move request.
      pAxis.MoveGradientSpiders(this.ParentForm);
      }
  }
}
