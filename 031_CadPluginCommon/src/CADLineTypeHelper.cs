using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common
{
    public static class CADLineTypeHelper
    {
        /// <summary> The names of the drawing's line types, in table order. </summary>
        public static List<string> GetLineTypes(Document doc)
        {
            var names = new List<string>();
            var db = doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var table = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                    names.Add(((LinetypeTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name);
                tr.Commit();
            }
            return names;
        }

        /// <summary>
        /// The id of the named line type; one the drawing lacks is loaded from the host's line
        /// type file first. ObjectId.Null when it is in neither.
        /// </summary>
        public static ObjectId GetLineTypeId(Database db, string name)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var table = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                if (!table.Has(name))
                {
                    try
                    {
                        db.LoadLineTypeFile(name, "acad.lin");
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                        return ObjectId.Null;
                    }
                }
                var id = table.Has(name) ? table[name] : ObjectId.Null;
                tr.Commit();
                return id;
            }
        }
    }
}
