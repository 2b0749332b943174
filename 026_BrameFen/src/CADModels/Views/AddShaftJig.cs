/*
 * Previews a new shaft while the cursor moves: a circle of the given diameter at the cursor and a
 * line back to the start point passed in at construction.
 */
using CadPlugin.Common.CAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace BrameFen.CADModels.Views
{
    class AddShaftJig : DrawJigBase
    {
        public double Diameter { get; }
        public AddShaftJig(Point3d startPosition, double diameter) : base(startPosition)
        {
            Diameter = diameter;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            draw.Circle(CurrentPosition, Diameter / 2, Vector3d.ZAxis);
            draw.WorldLine(startPosition, CurrentPosition);
        }
    }
}
