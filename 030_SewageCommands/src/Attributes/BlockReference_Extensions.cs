using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SewageCommands.Attributes
{
    public static class BlockReference_Extensions
    {
        /// <summary> Moves the block's attribute references (not the block) by the displacement. </summary>
        public static void MoveAttributes(this BlockReference br, Transaction tr, Vector3d displacement)
        {
            var move = Matrix3d.Displacement(displacement);
            foreach (ObjectId id in br.AttributeCollection)
            {
                var att = (AttributeReference)tr.GetObject(id, OpenMode.ForWrite);
                att.TransformBy(move);
            }
        }
    }
}
