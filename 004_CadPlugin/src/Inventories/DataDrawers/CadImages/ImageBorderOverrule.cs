/*
 * Registers one drawable overrule for RasterImage entities with AutoCAD and switches overruling on
 * for the whole application. Its ViewportDraw only calls the base drawing, so images still render
 * as usual.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadPlugin.Inventories.DataDrawers.CadImages
{
    class ImageBorderManager
    {
        public class ImageBorderOverrule : DrawableOverrule
        {
            public override void ViewportDraw(Drawable drawable, ViewportDraw vd)
            {
                base.ViewportDraw(drawable, vd);
            }
        }

        public static ImageBorderOverrule BorderOverrule { get; private set; }

        public static void InitializeOverrule()
        {
            // The static property is the guard against registering a second overrule; later calls
            // return here without touching AutoCAD.
            if (BorderOverrule != null)
                return;

            var doc = AcAp.DocumentManager.MdiActiveDocument;
            BorderOverrule = new ImageBorderOverrule();
            Overrule.AddOverrule(RXObject.GetClass(typeof(RasterImage)), BorderOverrule, false);
            Overrule.Overruling = true;
        }
    }
   
}
