using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using Autodesk.AutoCAD.Geometry;


namespace CadPlugin.Commands
{
    /// <summary>
    /// Splits a picked polyline at a picked point and replaces the original entity with the
    /// resulting curves.
    /// </summary>
    class BreakPolyline
    {
        /// <summary>
        /// Note: Polylines can be closed at ends as well as specified by Closed.
        /// Here we handle breaking closed polylines differently than open, when specified by Closed.
        /// Closed polylines will also have an end piont overlapping first and last piont, but this 
        /// is not what we consider 'closed'.
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="c"></param>
        /// <param name="splitPoint"></param>
        /// <param name="gap"></param>
        /// <returns></returns>
        private static IEnumerable<Curve> Break(TransactionWrapper tw, Curve c, Point3d splitPoint, Gap gap)
        {
            // This will throw exception if splitPoint not on c:
            try{ c.GetDistAtPoint(splitPoint); }
            catch{ throw new ArgumentException("Point not on polyline!"); }

            if (c.EndPoint == splitPoint)
                {}

            Curve newCurve; // => Result of split/clone processing.

            // A closed curve always comes back as one curve. Its pieces are rejoined, and the gap
            // is optionally cut off its end. An open curve comes back as the pieces GetSplitCurves
            // returns.
            if (c.Closed) 
            {
                // If we're trying to break a closed polyline at the end, clone it.  Otherwise, modify it:
                if (c.EndPoint == splitPoint)
                {
                    // At the end point there is nothing to split and rejoin, so a copy stands in
                    // for the split result.
                    newCurve = (Curve)c.Clone();   // => newCurve possibly transformed with gap or join at end.
                }
                else
                {
                    // Split the curve into two or more pieces:
                    Point3dCollection splitPoints = new Point3dCollection();
                    splitPoints.Add(splitPoint);
                    DBObjectCollection split = c.GetSplitCurves(splitPoints);
                    var curveAttachments = split.Cast<Curve>().ToList();

                    // If it's a closed Polyline having all non-split curves, join the split curves using first instance:
                    newCurve = curveAttachments[0];   // Take the first.
                    // Every piece after the first is joined back onto it, so a closed input gives
                    // a single curve.
                    Curve[] curveAttachmentsRemainder = curveAttachments.Skip(1).ToArray();   // Take the rest (if any).
                    // Join the rest onto the first:
                    newCurve.JoinEntities(curveAttachmentsRemainder);

                    // These pieces are never appended to model space, so they are disposed here.
                    // Only newCurve carries on.
                    curveAttachmentsRemainder.ToList().ForEach(x => x.Dispose());           // Properly dispose of temporary oontents of list;
                    // newCurve possible transformed with gap and join at end!
                }

                // The gap is cut from the end of the curve. For example, with a total length of 10
                // and a gap of 0.1, the cut point lies at distance 9.9. The piece from 0 to 9.9 is
                // kept and the 0.1 tail is disposed.
                if (gap.UseGap)
                {
                    // Shorten the curve at points (of gap size or greater) near endpoit:
                    double totDist = newCurve.GetDistanceAtParameter(newCurve.EndParam);
                    // A gap as long as the curve or longer would leave nothing. The exception
                    // leaves the caller's transaction before Erase and Commit, so the original
                    // stays.
                    if (gap.Length >= totDist)
                    throw new NotSupportedException(string.Format("Gap ({0}) is too big for new Curve ({1})!",gap.Length,totDist));
                    Point3d cutPoint = newCurve.GetPointAtDist(totDist - gap.Length);
                    var split = newCurve.GetSplitCurves(new Point3dCollection(new Point3d[] { cutPoint }));
                    List<Curve> splitCurves = split.Cast<Curve>().ToList();

                    if (splitCurves.Count != 2)
                    // This occurce due to rounding errors associated with doing two splits on closed loop.
                    // It does not appear to cause any issues here.
                    System.Diagnostics.Debug.Write(string.Format("Warning: Break created {0} curves, with gap {1}.", splitCurves.Count, gap.Length));

                    // Dispose of obsolete curves:
                    newCurve.Dispose();
                    // Only the first piece, from the start up to the cut point, is kept, whatever
                    // count was produced.
                    newCurve = splitCurves[0];
                    splitCurves.Skip(1).ToList().ForEach(x => x.Dispose());
                }

                // Done cloning/splitting, show/return result:
                tw.AppendNewToModelSpace(newCurve);
                return new Curve[] { newCurve };
            }
            else 
            {
                // Each open piece is appended as a new entity. The caller erases the original.
                DBObjectCollection split = c.GetSplitCurves(new Point3dCollection(new Point3d[] { splitPoint }));
                List<Curve> returnList = split.Cast<Curve>().ToList();

                returnList.ForEach(x =>
                {
                    tw.AppendNewToModelSpace(x);
                });

                return returnList;
            }
        }

        /// <summary>
        /// Command flow: pick a polyline, then a point, then a gap (closed curves only). All edits
        /// then happen in one transaction.
        /// </summary>
        public static void Break(Document doc)
        {
            var peo = new PromptEntityOptions("Wähle Polylinie/3D-Polylinie");
            peo.SetRejectMessage("Not a polyline");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);


            Autodesk.AutoCAD.EditorInput.PromptEntityResult per = doc.Editor.GetEntity(peo);
            if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                return;

            Boolean isClosed = false;

            // Only the Closed flag is read here. This transaction ends before the point and gap
            // prompts, and the curve is reopened for write afterwards.
            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                Curve c = tw.GetObjectRead<Curve>(per.ObjectId);

                // Inquire type of cut:
                // (Will be Curve or Polyline:)

                isClosed = c.Closed;
            }

            // Ask the user to select a split point:
            PromptPointOptions ppo = new PromptPointOptions("Punkt wählen zum Trennen");
            // The picked point is converted from user to world coordinates. If it does not lie on
            // the curve, Break throws ArgumentException and nothing is changed.
            PromptPointResult ppr = doc.Editor.GetPoint(ppo);

            if (ppr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                return;

            // Initialize Gap struct
            var gap = new Gap();
            gap.Length = 0.1;

            if (isClosed) // Just in closed, closed creates two curves.  gap options will 
                          // allow us to close the gap and get a single curve.
            {
                gap.UseGap = true;

                // Ask for gap length if closed:
                var pdo = new PromptDoubleOptions("Enter gap:");
                pdo.DefaultValue = gap.Length;
                pdo.UseDefaultValue = true;

                PromptDoubleResult pdr = doc.Editor.GetDouble(pdo);
                if (pdr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    gap.Length = pdr.Value;
                    // Any value at or below 0.0001, negatives included, turns the gap off.
                    gap.UseGap = gap.Length > 0.0001;  // If user specifies < 0, treat as closed without gap.
                }
                else
                {
                    gap.UseGap = false;  // If no gap specified, don't close it,
                }
            }
      
            
            // Get values from selection:
            Point3d splitPoint = ppr.Value.TransformBy(doc.Editor.CurrentUserCoordinateSystem);

            using (TransactionWrapper tw = doc.StartTransaction())
            {
                Curve c = tw.GetObjectWrite<Curve>(per.ObjectId);
                Break(tw, c, splitPoint, gap);
                // The original is erased only after its replacements are appended. Both changes
                // take effect together at Commit.
                c.Erase();
                tw.Commit();
            }

        }

        /// <summary>
        /// Only used for closed curves. Break(Document) sets a default length of 0.1.
        /// </summary>
        private struct Gap
        {
            public bool UseGap { get; set; }
            public double Length { get; set; }
        }
    }
}
