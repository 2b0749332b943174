using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using MyUtilities.Geometry;

namespace BrameFen.CADModels.CADHelpers
{
    // The editor's CAD helpers that exist nowhere else in the tree, written from their callers
    // (LS drawing, point selection, markers, entity data).

    /// <summary>
    /// Layers of the longitudinal section's objects and texts.
    /// </summary>
    public static class CADLayer
    {
        public const string Lschnitt_KSOpt_LS_Objekte = "123_Lschnitt_KSOpt_LS_Objekte";
        public const string LSchnitt_KSOpt_LS_Texte = "123_Lschnitt_KSOpt_LS_Texte";
    }

    public static class CADEllipseHelper
    {
        /// <summary>
        /// An ellipse in the XY plane, axes parallel to X and Y, with the given width and height,
        /// added to model space.
        /// </summary>
        public static Ellipse CreateSimpleEllipse(TransactionWrapper tw, Autodesk.AutoCAD.Geometry.Point3d center, double width, double height)
        {
            var major = width >= height
                ? new Autodesk.AutoCAD.Geometry.Vector3d(width / 2, 0, 0)
                : new Autodesk.AutoCAD.Geometry.Vector3d(0, height / 2, 0);
            double ratio = width >= height ? height / width : width / height;
            var ellipse = new Ellipse(center, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, major, ratio, 0, 2 * Math.PI);
            tw.AppendNewToModelSpace(ellipse);
            return ellipse;
        }
    }

    public static class CADEntityExtensions
    {
        /// <summary>
        /// True when the point lies on one of the polyline's segments (within the tolerance).
        /// </summary>
        public static bool IsPointOnPolyline(this Curve pl, Autodesk.AutoCAD.Geometry.Point3d pt, double tolerance = 0.0001)
        {
            var closest = pl.GetClosestPointTo(pt, false);
            return closest.DistanceTo(pt) <= tolerance;
        }

        /// <summary>
        /// The current view as a rectangle: X/Y its top left corner.
        /// </summary>
        public static Rectangle<double> GetViewRectangle(this Editor ed)
        {
            using (var view = ed.GetCurrentView())
                return new Rectangle<double>
                {
                    X = view.CenterPoint.X - view.Width / 2,
                    Y = view.CenterPoint.Y + view.Height / 2,
                    Width = view.Width,
                    Height = view.Height
                };
        }

        /// <summary>
        /// The extents as a rectangle: X/Y its top left corner.
        /// </summary>
        public static Rectangle<double> ToRectangle(this Extents3d ext)
            => new Rectangle<double>
            {
                X = ext.MinPoint.X,
                Y = ext.MaxPoint.Y,
                Width = ext.MaxPoint.X - ext.MinPoint.X,
                Height = ext.MaxPoint.Y - ext.MinPoint.Y
            };

        public static int GetInt(this TypedValue value) => Convert.ToInt32(value.Value);
    }
}
