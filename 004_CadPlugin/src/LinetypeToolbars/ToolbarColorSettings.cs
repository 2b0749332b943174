/*
 * Picks a light or dark color pair for toolbars from the red component of a freshly created
 * MText's default color, and builds one shared instance on first access.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System.Drawing;

namespace CadPlugin.LinetypeToolbars
{
    class ToolbarColorSettings
    {
        private static ToolbarColorSettings __Instance = null;
        public static ToolbarColorSettings Instance
        {
            get
            {
                if(__Instance == null)
                    __Instance = new ToolbarColorSettings();
                return __Instance;
            }
        }
        public Color BackgroundColor = Color.Gray;
        public Color TextColor = Color.White;

        /// <summary>
        /// Needs an active document; the transaction is aborted and the MText disposed, so nothing
        /// is written to the drawing.
        /// </summary>
        private ToolbarColorSettings()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            TransactionManager tm = doc.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                MText mt = new MText();
                // A red value below 100, e.g. 0, gives a white background with dark gray text; 100
                // or more gives the reverse.
                if (mt.Color.ColorValue.R < 100)
                {
                    this.BackgroundColor = Color.White;
                    this.TextColor = Color.DarkGray;
                }
                else
                {
                    this.BackgroundColor = Color.DarkGray;
                    this.TextColor = Color.White;
                }
                mt.Dispose();
                tr.Abort();
            }
        }
    }
}
