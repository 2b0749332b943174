/*
 * Draws a SourceGroup's polylines into the drawing inside a caller-supplied transaction. Items are
 * grouped by PairId: the first item seen for an id is created and labelled with its Name. Its
 * partner, if any, is created next, and the pair or the lone curve is registered with the
 * GroupDisplayed object together with its extents. Convert reverses vertices when Inverted is set
 * and maps MyUtilities points to AutoCAD points.
 */
using CadPlugin.Common;
using MyUtilities.Geometry;
using SlopeMarker.Models;
using SlopeMarker.Samples;
using SlopeMarker.Samples.Create.Model;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Samples
{
    class GroupDrawer
    {
        public static void Create(TransactionWrapper tw, GroupDisplayed group)
        {
            CreatePolylines(tw, group);
        }

        protected static void CreatePolylines(TransactionWrapper tw, GroupDisplayed s)
        {
            var poly = s.Source;
            // Holds PairIds already drawn, so a partner that shares an id is skipped when the loop
            // reaches it.
            var dict = new HashSet<int>();
            foreach (var item in poly.Data)
            {
                if (dict.Contains(item.PairId)) continue;

                dict.Add(item.PairId);
                var pl1 = Create(tw, item);
                DisplayName(tw, s, pl1, item);
                // Only one partner is looked up per id. If three items shared an id, the third
                // would never be drawn.
                var other = poly.Data.FirstOrDefault(x => x != item && x.PairId == item.PairId);
                if (other != null)
                {
                    var pl2 = Create(tw, other);
                    DisplayName(tw, s, pl2, other);
                    // The extents are read from the new entities after their vertices are added,
                    // so they reflect the created geometry.
                    s.AddPolylinePair(pl1.Id, pl2.Id, pl1.GeometricExtents, pl2.GeometricExtents);
                }
                else
                {
                    s.AddPolyline(pl1.Id, pl1.GeometricExtents);
                }
            }
        }

        /// <summary>
        /// Places a text entity showing the item's Name at the curve's start point, with height 0.1
        /// drawing units. The text is registered as an "other" entity of the group.
        /// </summary>
        static void DisplayName(TransactionWrapper tw, GroupDisplayed s, Curve c, PolylineDataBase data)
        {
            var pt = c.StartPoint;
            var tx = tw.CreateEntity<DBText>();
            tx.Position = pt;
            tx.TextString = data.Name;
            tx.Height = 0.1;
            s.AddOther(new[] { tx.Id });
        }

        /// <summary>
        /// Reversal happens before conversion. Example: with invert set, points A, B, C become C,
        /// B, A.
        /// </summary>
        static Autodesk.AutoCAD.Geometry.Point3d[] Convert(bool invert, MyUtilities.Geometry.Point3d[] pts)
        {
            if (invert)
            {
                pts = pts.Reverse().ToArray();
            }

            return pts
                .Select(x => x.ToCADPoint())
                .ToArray();
        }

        /// <summary>
        /// Reversing keeps each vertex's bulge and widths attached to its own point while the order
        /// changes.
        /// </summary>
        static PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>[] Convert(bool invert, PolylineVertex<MyUtilities.Geometry.Point2d>[] pts)
        {
            if (invert)
            {
                pts = pts.Reverse().ToArray();
            }

            return pts
                .Select(x => new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
                    x.Point.ToCADPoint(),
                    x.Bulge,
                    x.StartWidth,
                    x.EndWidth))
                .ToArray();
        }

        static Curve Create(TransactionWrapper tw, PolylineDataBase item)
        {
            Curve curve = null;

            // Case order matters because PolylineData is a subclass of PolylineData2d. Matching
            // PolylineData2d first would draw lightweight polylines as Polyline2d.
            switch (item)
            {
                case PolylineData data2D:
                    var pl = tw.CreateEntity<Polyline>();
                    pl.Closed = !data2D.IsOpened;
                    pl.Elevation = data2D.Elevation;
                    pl.AddPoints(Convert(item.Inverted, data2D.Vertices));
                    curve = pl;
                    break;

                case PolylineData2d data:
                    var pl2d = tw.CreateEntity<Polyline2d>();
                    pl2d.Closed = !data.IsOpened;
                    pl2d.Elevation = data.Elevation;
                    pl2d.AddVertices(Convert(item.Inverted, data.Vertices));
                    curve = pl2d;
                    break;

                case PolylineData3d data3d:
                    var pl3d = tw.CreateEntity<Polyline3d>();
                    pl3d.Closed = !data3d.IsOpened;
                    pl3d.AddPoints(Convert(item.Inverted, data3d.Vertices));
                    curve = pl3d;
                    break;
            }

            return curve;
        }
    }
}
