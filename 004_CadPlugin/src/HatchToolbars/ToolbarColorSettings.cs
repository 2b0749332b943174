/*
 * Chooses the toolbar's background and text colors once, from the default color of a new MText
 * made while the active drawing's transaction is open. One shared instance is created on first
 * access. A red component below 100 gives a white background with dark gray text, and anything
 * else gives a dark gray background with white text.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows;

using A = Autodesk.AutoCAD;
using System.Drawing;
using CadPlugin.HatchToolbars.ToolbarSettings;

namespace CadPlugin.HatchToolbars
{
    class ToolbarColorSettings
    {
        static ToolbarColorSettings __Instance;
        public static ToolbarColorSettings Instance
        {
            get
            {
                if (__Instance == null)
                    __Instance = new ToolbarColorSettings();
                return __Instance;
            }
        }

        public Color BackgroundColor = Color.Gray;
        public Color TextColor = Color.White;


        ToolbarColorSettings()
        {
            var doc = A.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var tr = doc.TransactionManager.StartTransaction();
            using (tr)
            {
                var textDummy = new MText();
                if (textDummy.Color.ColorValue.R < 100)
                {
                    BackgroundColor = Color.White;
                    TextColor = Color.DarkGray;
                }
                else
                {
                    BackgroundColor = Color.DarkGray;
                    TextColor = Color.White;
                }

                textDummy.Dispose();
                // Aborting leaves the drawing unchanged, and the MText is never added to the
                // database.
                tr.Abort();
            }
        }
    }
}
