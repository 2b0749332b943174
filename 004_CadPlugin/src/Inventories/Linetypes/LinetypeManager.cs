/*
 * Makes sure the drawing's linetype table holds the two dashed linetypes named by the constants,
 * creating only those that are missing. New records join the caller's transaction, so they persist
 * only if the caller commits it.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.Linetypes
{
    public class LinetypeManager
    {
        public static readonly string Dashed_21 = "DASHED_21";
        public static readonly string Dashed_31p1 = "DASHED_31p1";
        public static readonly string Continuous = "CONTINUOUS";

        public static void LoadLinetypes(Autodesk.AutoCAD.DatabaseServices.Transaction tr, Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            var lineTypeTable = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
            // Every dash length is divided by this, so patterns are half their listed size:
            // DASHED_21 becomes a 0.5 dash followed by a 0.25 gap.
            double numberOfSymbols = 2.0;
            if (!lineTypeTable.Has(Dashed_21))
            {
                // The table stays open for read unless a record has to be added, and is downgraded
                // again afterwards, so the second check starts from the same read state.
                lineTypeTable.UpgradeOpen();
                LinetypeTableRecord dashed = new LinetypeTableRecord();
                dashed.Name = Dashed_21;
                dashed.Comments = Dashed_21 + " , __ __ __ ";
                lineTypeTable.Add(dashed);
                tr.AddNewlyCreatedDBObject(dashed, true);

                dashed.NumDashes = 2;
                dashed.SetDashLengthAt(0, 1.0 / numberOfSymbols);
                // Negative lengths are gaps and positive ones are dashes.
                dashed.SetDashLengthAt(1, (-0.5) / numberOfSymbols);
                dashed.Dispose();
                lineTypeTable.DowngradeOpen();
            }
            if (!lineTypeTable.Has(Dashed_31p1))
            {
                lineTypeTable.UpgradeOpen();
                LinetypeTableRecord dashed = new LinetypeTableRecord();
                dashed.Name = Dashed_31p1;
                lineTypeTable.Add(dashed);
                tr.AddNewlyCreatedDBObject(dashed, true);

                dashed.Comments = Dashed_31p1 + " , ___ . ___ . ___ . ";
                dashed.NumDashes = 4;
                dashed.SetDashLengthAt(0, 1.0 / numberOfSymbols);
                dashed.SetDashLengthAt(1, -0.3333333333333333 / numberOfSymbols);
                // A 0.025 dash between two gaps of about 0.167 forms the dot of the pattern.
                dashed.SetDashLengthAt(2, 0.05 / numberOfSymbols);
                dashed.SetDashLengthAt(3, -0.3333333333333333 / numberOfSymbols);
                dashed.Dispose();
                lineTypeTable.DowngradeOpen();
            }
        }


    }
}
