/*
 * Lays sample groups out in a grid of equal cells: each collection forms a column running down
 * from the origin, and successive columns step to the right. Arrange first measures the largest
 * displayed group and enlarges it by 10%. It then positions every included displayed group through
 * SetPosition inside one transaction and returns the merged boxes of the placed groups.
 */
using SlopeMarker.Marking.Services;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Models
{
    internal class Table
    {
        public List<GroupCollection> Collections { get; } = new List<GroupCollection>();
        public Table()
        {
        }

        public void LoadSampleGroups(Document doc, List<GroupCollection> collections)
        {
            this.Collections.AddRange(collections);
        }

        public Extents3d Arrange(Document doc, MarkGroupManager markMgr)
        {
            // Cell size is measured over all displayed groups, including those the manager's
            // filters later skip. For example, a largest width of 20 and height of 8 give cells 22
            // by 8.8.
            double maxWidth = double.MinValue;
            double maxHeight = double.MinValue;
            foreach (var c in Collections)
            {
                for (int i = 0; i < c.Groups.Count; i++)
                {
                    if (!(c.Groups[i] is GroupDisplayed g)) continue;
                    if (maxWidth < g.Width) maxWidth = g.Width;
                    if (maxHeight < g.Height) maxHeight = g.Height;
                }
            }

            maxWidth *= 1.1;
            maxHeight *= 1.1;

            var initialTopLeft = new Point3d(0, 0, 0);
            var moveDown = new Vector3d(0, -maxHeight, 0);
            var moveRight = new Vector3d(maxWidth, 0, 0);
            Extents3d? wholeBox = null;
            using (var tw = doc.StartTransaction())
            {
                Point3d initialRight = initialTopLeft;
                Point3d currTopLeft = initialTopLeft;
                for (int i = 0; i < Collections.Count; i++)
                {
                    var c = Collections[i];
                    // Filters apply only when ApplyToDraw is set. A skipped column also skips the
                    // step to the right, so it leaves no gap, and skipped or non-displayed groups
                    // take no row.
                    if (markMgr.ApplyToDraw && !markMgr.IsColumnIncluded(i))
                    {
                        continue;
                    }
                    foreach (var g in c.Groups)
                    {
                        if (markMgr.ApplyToDraw && !markMgr.IsGroupIncluded(g.Source.Name))
                        {
                            continue;
                        }
                        if (!(g is GroupDisplayed group))
                        {
                            continue;
                        }
                        group.SetPosition(tw, currTopLeft, maxWidth, maxHeight);
                        if (!wholeBox.HasValue)
                        {
                            wholeBox = group.Box;
                        }
                        else
                        {
                            wholeBox = GroupDisplayed.Merge(wholeBox.Value, group.Box);
                        }

                        currTopLeft += moveDown;
                    }
                    initialRight += moveRight;
                    currTopLeft = initialRight;
                }
            }
            // If no group was placed, wholeBox has no value and reading Value throws
            // InvalidOperationException.
            return wholeBox.Value;
        }
    }
}
