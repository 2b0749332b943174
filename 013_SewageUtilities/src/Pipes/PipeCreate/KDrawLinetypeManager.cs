/*
 * Adds custom dashed linetypes to the drawing's linetype table and maps each pipe water type to a
 * linetype name. LoadLinetypes works inside the caller's transaction. It expects the table open
 * for read, because each block upgrades the table and then downgrades it again. KDraw.DrawPipe
 * calls LoadLinetypes before createPipe indexes the table with the name from GetLineTypeforPipe.
 * Each record is added only when the table lacks that name, so repeated calls leave existing
 * definitions untouched.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SewageUtilities.Pipes.PipeCreate
{
    public class KDrawLinetypeManager
    {
        public class LinetypeSegment
        {
            public double SegmentLength { get; set; }
            public double LineSectionLength { get; set; }
            public double LineMiddleOffset { get; set; }
        }

        /// <summary>
        /// These strings are the keys stored in the table and later used for the lookup in
        /// createPipe, so a returned name must match a record that LoadLinetypes created.
        /// </summary>
        public static readonly string ContinuousArrow = "Continuous_arrow";
        public static readonly string Dashed_21 = "DASHED_21";
        public static readonly string Dashed_21_Arrow = "DASHED_21_arrow";
        public static readonly string Dashed_31p1 = "DASHED_31p1";
        public static readonly string Dashed_31p1_arrow = "DASHED_31p1_arrow";


        static LinetypeSegment segment_continuous;
        static LinetypeSegment segment_21;
        static LinetypeSegment segment_31p1;

        public static void LoadLinetypes(Transaction tr, LinetypeTable lt)
        {

                // Every dash length below is divided by this factor, which halves the pattern. For
                // DASHED_21 the dash becomes 1 / 2 = 0.5 and the gap becomes -0.5 / 2 = -0.25.
                double scale = 2;

                // Add Dashed_21
                if (!lt.Has(Dashed_21))
                {
                    // The table is opened for write only around the add, then downgraded so the
                    // caller gets it back open for read.
                    lt.UpgradeOpen();
                    var dsh = new LinetypeTableRecord();
                    dsh.Name = Dashed_21;
                    dsh.Comments = Dashed_21 + " , __ __ __ ";
                    lt.Add(dsh);
                    tr.AddNewlyCreatedDBObject(dsh, true);
                    dsh.NumDashes = 2;
                    // A positive length is a drawn dash and a negative one is a gap, so the
                    // pattern is a 0.5 dash followed by a 0.25 gap.
                    dsh.SetDashLengthAt(0, 1 / scale);
                    dsh.SetDashLengthAt(1, -0.5 / scale);
                    dsh.Dispose();
                    lt.DowngradeOpen();
                }

                // Add Dashed_21 with arrow
                if (!lt.Has(Dashed_21_Arrow))
                {
                    lt.UpgradeOpen();
                    var dsh = new LinetypeTableRecord();
                    dsh.Name = Dashed_21_Arrow;
                    dsh.Comments = Dashed_21_Arrow + " , __ __ __ ";
                    lt.Add(dsh);
                    tr.AddNewlyCreatedDBObject(dsh, true);
                    // This pattern has three elements: a 0.5 dash, then element 1 with no length
                    // set that carries a backslash text at shape scale 3, then a positive 0.5
                    // length.
                    dsh.NumDashes = 3;
                    dsh.SetDashLengthAt(0, 1 / scale);
                    dsh.SetTextAt(1, "\\");
                    dsh.SetShapeScaleAt(1, 3);
                    dsh.SetDashLengthAt(2, 0.5 / scale);
                    dsh.Dispose();
                    lt.DowngradeOpen();
                }

                // Add Dashed_31p1
                if (!lt.Has(Dashed_31p1))
                {
                    lt.UpgradeOpen();
                    var dsh = new LinetypeTableRecord();
                    dsh.Name = Dashed_31p1;
                    lt.Add(dsh);
                    tr.AddNewlyCreatedDBObject(dsh, true);
                    dsh.Comments = Dashed_31p1 + " , ___ . ___ . ___ . ";
                    // Four elements give a 0.5 dash, a gap of 1 / 3 / 2 ≈ 0.167, a short 0.025
                    // dash, and another 0.167 gap, matching the pattern sketched in the Comments
                    // string.
                    dsh.NumDashes = 4;
                    dsh.SetDashLengthAt(0, 1 / scale);
                    dsh.SetDashLengthAt(1, -1d / 3 / scale);
                    dsh.SetDashLengthAt(2, 0.05 / scale);
                    dsh.SetDashLengthAt(3, -1d / 3 / scale);
                    dsh.Dispose();
                    lt.DowngradeOpen();
                }


        }

        /// <summary>
        /// Returns the static segment held for the water type, and null for any type the switch
        /// does not list.
        /// </summary>
        public static LinetypeSegment GetLinetypeSegment(PipeWaterType pt)
        {
            LinetypeSegment segment = null;

            switch (pt)
            {
            case PipeWaterType.MISCHWASSER:
                segment = segment_continuous;
                break;

            case PipeWaterType.REGENWASSER:
                segment = segment_21;
                break;

            case PipeWaterType.SCHMUTZWASSER:
                segment = segment_31p1;
                break;

            default:
                break;
            }

            return segment;
        }

        /// <summary>
        /// REGENWASSER maps to DASHED_21 and MISCHWASSER to DASHED_31p1. SCHMUTZWASSER and any
        /// unlisted type map to CONTINUOUS. None of these mappings return an arrow linetype.
        /// </summary>
        public static string GetLineTypeforPipe(PipeWaterType pt)
        {
            var result = "CONTINUOUS";

            switch (pt)
            {
            case PipeWaterType.REGENWASSER:
                result = Dashed_21;
                break;

            case PipeWaterType.MISCHWASSER:
                result = Dashed_31p1;
                break;

            case PipeWaterType.SCHMUTZWASSER:
                result = "CONTINUOUS";
                break;

            default:
                break;
            }

            return result;
        }

        private class LinetypeWithArrows
        {
            public int TextVertexIndex = 0;
        }
            
    }
}
