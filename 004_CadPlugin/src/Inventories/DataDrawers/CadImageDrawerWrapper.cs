/*
 * Draws damage markers in AutoCAD: each damage text of a station gets its icon image, when a file
 * is mapped for its code, plus a colored closed polyline frame with rounded corners. The
 * constructor loads every image file the associator knows into the CAD image manager once and
 * caches the returned handles by relative file name. DrawDamages then reuses those cached handles,
 * sets their position and size for each damage, and appends every new entity to the caller's list.
 */
using GlobalConfig;
using System;
using System.Collections.Generic;
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using CadPlugin.Inventories.Colors;
using CadPlugin.Inventories.Drawers.DamageDescriptionAlignments;

namespace CadPlugin.Inventories.DataDrawers
{
    class CadImageDrawerWrapper
    {
        private CADImageManager cadDrawer;
        /// <summary>
        /// Keyed by the relative paths from DamageKodeImageAssociator, so the lookup in DrawDamages
        /// must use the same strings.
        /// </summary>
        private Dictionary<string, CADImageManager.ImageInfo> imageIds = new Dictionary<string, CADImageManager.ImageInfo>();

        public CadImageDrawerWrapper(CADImageManager drawer)
        {
            this.cadDrawer = drawer;
            string dir = DirectoryManager.Instance.InstallationSewageImagesDir;
            // Several codes may share one file, so a name can come up more than once; LoadImage
            // still runs each time, but only the first handle is kept.
            foreach (var imageName in DamageKodeImageAssociator.GetAllImageFileNames())
            {
                string file = dir + imageName;
                CADImageManager.ImageInfo ii = drawer.LoadImage(file);
                if (!this.imageIds.ContainsKey(imageName))
                    this.imageIds.Add(imageName, ii);
            }
        }

        public void DrawDamages(TransactionData data, List<Entity> createdEntities, StationDamageDescriptionAligned station, double imageWidth, double imageHeight)
        {
            foreach (var sdp in station.Texts)
            {
                // The damage code is the first three characters of the text; a text shorter than
                // three characters makes Substring throw.
                string kode = sdp.Text.Substring(0, 3);
                string fileName = DamageKodeImageAssociator.GetImageName(kode);
                if (fileName != null)
                {
                    // The same cached handle is reused for every damage with this file, its
                    // properties set afresh before each DrawImage.
                    var ci = imageIds[fileName];
                    ci.Properties.BottomLeftPosition = CADGraphicsConverter.FromCADPoint(sdp.Position);
                    ci.Properties.Width = imageWidth;
                    ci.Properties.Height = imageHeight;
                    ci.Properties.ImageRotationRad = sdp.RotationRad;
                    // The direction is the unit X vector rotated by the station angle converted
                    // from degrees to radians; e.g. 90 degrees gives about (0, 1) in plan.
                    ci.Properties.DirectionVector = CADGraphicsConverter.FromCADVector(CADGraphicsConverter.ToCADVector(new MyUtilities.Geometry.Vector2d(1, 0)).RotateBy(station.AngleDeg * System.Math.PI / 180)).GetAs3d();
                    this.cadDrawer.DrawImage(createdEntities, ci);
                }
                // The frame is drawn for every damage text, also when no image was mapped for its
                // code.
                Polyline p;
                p = data.CreateEntity<Polyline>();
                p.Closed = true;
                createdEntities.Add(p);
                p.Color = ColorAssociations.GetDamageClassColor(sdp.DamageClass);
                double borderWidth = 0.02;
                double frameBorderWidth = 0.5;
                // Corner cut used on both axes, 5% of the image width; e.g. width 10 gives 0.5.
                double frameBorderSize = imageWidth * 0.05;
                List<Point2d> pts = new List<Point2d>();
                p.Elevation = sdp.Position.Z;
                {
                    // Frame edges follow the world X and Y axes; v2 is v1 turned 90 degrees, i.e.
                    // (0, 1).
                    Vector2d v1 = new Vector2d(1, 0);
                    Vector2d v2 = CADGraphicsConverter.FromCADVector(CADGraphicsConverter.ToCADVector(v1).RotateBy(Math.PI / 2)).GetUnitVector();
                    var x = v1.Multiply(frameBorderSize);
                    var y = v2.Multiply(frameBorderSize);
                    {
                        // Eight points walk counter-clockwise round the image rectangle, skipping
                        // each corner by the cut; for width 10, height 6 and cut 0.5 they are
                        // (0.5,0), (9.5,0), (10,0.5), (10,5.5), (9.5,6), (0.5,6), (0,5.5),
                        // (0,0.5).
                        Point2d pt = new Point2d();
                        pt = x.GetAsPoint();
                        pts.Add(pt);
                        pt = pt.Add(v1.Multiply(imageWidth - 2 * frameBorderSize));
                        pts.Add(pt);
                        pt = pt.Add(x).Add(y);
                        pts.Add(pt);
                        pt = pt.Add(v2.Multiply(imageHeight - 2 * frameBorderSize));
                        pts.Add(pt);
                        pt = pt.Add(y).Add(x.Negate());
                        pts.Add(pt);
                        pt = pt.Add(v1.Multiply(-(imageWidth - 2 * frameBorderSize)));
                        pts.Add(pt);
                        pt = pt.Add(x.Negate()).Add(y.Negate());
                        pts.Add(pt);
                        pt = pt.Add(v2.Multiply(-(imageHeight - 2 * frameBorderSize)));
                        pts.Add(pt);
                    }
                    // Until this shift by the text position's X and Y the points are relative to
                    // the origin.
                    Vector2d leftBottom = CADGraphicsConverter.FromCADPoint(sdp.Position).GetAs2d().GetAsVector();
                    for (int i = 0; i < pts.Count; i++) pts[i] = pts[i].Add(leftBottom);
                }
                int ind = 0;
                // A bulge on vertex i shapes the segment from i to i+1. Even vertices get 0 for
                // the straight edges, and odd vertices get 0.5 for the four corner arcs, the last
                // arc closing back to vertex 0. A bulge of 0.5 is an arc of about 106 degrees, and
                // every segment has width 0.02.
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), 0, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), frameBorderWidth, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), 0, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), frameBorderWidth, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), 0, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), frameBorderWidth, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), 0, borderWidth, borderWidth); ind++;
                p.AddVertexAt(ind, CADGraphicsConverter.ToCADPoint(pts[ind]), frameBorderWidth, borderWidth, borderWidth);
            }
        }
    }
}
