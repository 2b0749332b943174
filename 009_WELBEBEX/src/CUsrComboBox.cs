using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELBEBEX
{
  // Überschreibung der Zeichenfunktion der Combobox. Es wird ein flacher
  // Rahmen um die Combobox gezeichnet.
  [System.Runtime.InteropServices.ComVisible(false)]
  public class CUsrComboBox : System.Windows.Forms.ComboBox
   {
    //*******************************************************************************
    // Konstanten
    private const int                  WM_PAINT = 0x000F;

    //*******************************************************************************
    // Erforderlich für den Komponenten-Designer
    private System.ComponentModel.Container components = null;
    
    //*******************************************************************************
    // Konstruktor
    public CUsrComboBox() : base()
      {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
      }
          
    //*******************************************************************************
    // Freigabe der belegten Ressourcen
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
    // Erstellen des Designers benötigte Methode.
    private void InitializeComponent()
      {
      components = new System.ComponentModel.Container();
      }

    //*******************************************************************************
    // Überschreibung der Zeichnungsfunktion
    protected override void WndProc(ref Message m)
      {
      // Alle Pakete an die Parentklasse weiterleiten.
      base.WndProc(ref m);
      
      // Zeichenpaket? Es wird immer im Besitz des Rahmens gezeichnet
      switch(m.Msg)
        {
        // base.WndProc has already painted the control, so this frame is drawn on top of the
        // standard look.
        case WM_PAINT:
          {
          //Pen und Grafikkontext wieder freigeben!
          System.Drawing.Pen Pen                = new System.Drawing.Pen(System.Drawing.Color.Black);
          // CreateGraphics covers the whole control rather than the invalidated region, so the
          // full frame is redrawn on every paint.
          System.Drawing.Graphics Graphics      = CreateGraphics();
          
          //Clientrect mitteilen
          int cx            = Width;
          // Example: a 100 x 21 control gets black lines at x = 0, x = 99, y = 0 and y = 20.
          int cy            = Height;
          
          // Rechteck
          Graphics.DrawLine(Pen, 0    , 0    , cx   , 0       );
          Graphics.DrawLine(Pen, 0    , 0    , 0    , cy      );
          Graphics.DrawLine(Pen, 1    , cy-1 , cx-1 , cy-1    );
          Graphics.DrawLine(Pen, cx-1 , 1    , cx-1 , cy-1    );
          
          // Hintergrundfarbe setzen.
          Pen.Color              = System.Drawing.SystemColors.Window;
          // The ring just inside the black frame is painted in the window colour to cover the
          // standard border.
          Graphics.DrawLine(Pen, 1    , 1    , cx-2 , 1       ); // Oben
          Graphics.DrawLine(Pen, 1    , 1    , 1    , cy-2    ); // links                
          Graphics.DrawLine(Pen, 1    , cy-2 , cx-2 , cy-2    ); // unten

          // Pen and Graphics are created per paint message, so both are released here every time.
          Graphics.Dispose();
          Pen.Dispose();
          }
          break;
        }
      }
   }
}
