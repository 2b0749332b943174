/*
 * Offers two buttons that add or remove cross slope wedges on the axis ComManager reports as
 * active, passing the form that hosts this control to CRoadAxis. Initialize must supply the
 * ComManager before any click, because both handlers dereference it. The picture box carries only
 * an image and a tooltip.
 */
namespace WELBEBEX
{
  public class CUsrAxisCrossSlopeWedge : System.Windows.Forms.UserControl
  {
    internal System.Windows.Forms.Button btnAddWedges;
    internal System.Windows.Forms.Button btnRemoveWedges;
    private System.Windows.Forms.PictureBox picCrossSlopeWedge;
    private System.Windows.Forms.ToolTip ToolTip;
    private System.ComponentModel.IContainer components;
    private ComManager m_pComMgr;

    public CUsrAxisCrossSlopeWedge()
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CUsrAxisCrossSlopeWedge));
      this.btnAddWedges = new System.Windows.Forms.Button();
      this.btnRemoveWedges = new System.Windows.Forms.Button();
      this.picCrossSlopeWedge = new System.Windows.Forms.PictureBox();
      this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
			// 
			// btnAddWedges
			// 
			this.btnAddWedges.Image = ((System.Drawing.Image)(resources.GetObject("btnAddWedges.Image")));
      this.btnAddWedges.Location = new System.Drawing.Point(107, 2);
      this.btnAddWedges.Name = "btnAddWedges";
      this.btnAddWedges.Size = new System.Drawing.Size(26, 25);
      this.btnAddWedges.TabIndex = 0;
      this.ToolTip.SetToolTip(this.btnAddWedges, "Fügt neue Querneigungskeile der gewählten Achse hinzu");
      this.btnAddWedges.Click += new System.EventHandler(this.btnAddWedges_Click);
			// 
			// btnRemoveWedges
			// 
			this.btnRemoveWedges.Image = ((System.Drawing.Image)(resources.GetObject("btnRemoveWedges.Image")));
      this.btnRemoveWedges.Location = new System.Drawing.Point(107, 31);
      this.btnRemoveWedges.Name = "btnRemoveWedges";
      this.btnRemoveWedges.Size = new System.Drawing.Size(26, 25);
      this.btnRemoveWedges.TabIndex = 1;
      this.ToolTip.SetToolTip(this.btnRemoveWedges, "Enfernt Querneigungskeile aus der gewählten Achse");
      this.btnRemoveWedges.Click += new System.EventHandler(this.btnRemoveWedges_Click);
			// 
			// picCrossSlopeWedge
			// 
			this.picCrossSlopeWedge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picCrossSlopeWedge.Image = ((System.Drawing.Image)(resources.GetObject("picCrossSlopeWedge.Image")));
			this.picCrossSlopeWedge.Location = new System.Drawing.Point(5, 5);
			this.picCrossSlopeWedge.Name = "picCrossSlopeWedge";
			this.picCrossSlopeWedge.Size = new System.Drawing.Size(94, 48);
			this.picCrossSlopeWedge.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picCrossSlopeWedge.TabIndex = 5;
			this.picCrossSlopeWedge.TabStop = false;
			this.ToolTip.SetToolTip(this.picCrossSlopeWedge, "Querneigungskeile hinzufügen bzw. entfernen");
			// 
			// CUsrAxisCrossSlopeWedge
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                this.picCrossSlopeWedge,
                                                                this.btnAddWedges,
                                                                this.btnRemoveWedges});
			this.Name = "CUsrAxisCrossSlopeWedge";
			this.Size = new System.Drawing.Size(135, 58);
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
    // Querneigungskeile hinzufügen
    private void btnAddWedges_Click(object sender, System.EventArgs e)
      {
      // The active axis is fetched again on each click, so the action follows whichever axis is
      // active at that moment.
      CRoadAxis pAxis = m_pComMgr.GetActiveAxis();
      pAxis.AddCrossSlopeWedges(this.ParentForm);
      }

    //*******************************************************************************
    // Querneigungskeile entfernen
    private void btnRemoveWedges_Click(object sender, System.EventArgs e)
      {
      CRoadAxis pAxis = m_pComMgr.GetActiveAxis();
      pAxis.EraseCrossSlopeWedges(this.ParentForm);
      }
  }
}
