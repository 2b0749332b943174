using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CadPlugin.Common.CAD
{
    /// <summary>
    /// Drags one entity with the cursor from startPosition; the entity keeps the last position.
    /// </summary>
    public class DefaultDrawJig : DrawJigBase
    {
        private readonly Entity entity;

        public DefaultDrawJig(Point3d startPosition, Entity entity) : base(startPosition)
        {
            this.entity = entity;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            entity.TransformBy(transformFromLastPoint);
            draw.Draw(entity);
        }
    }
}
