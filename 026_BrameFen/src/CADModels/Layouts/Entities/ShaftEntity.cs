/*
 * Abstract layout entity for one shaft that holds the shaft id and the shared LayoutHelper.
 * Subclasses draw, recolor and delete the shaft and report the drawing entities that belong to it.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Layouts.Entities
{
    internal abstract class ShaftEntity
    {
        public int ShaftId { get; }
        public LayoutHelper Helper { get; }

        public ShaftEntity(int shaftId, LayoutHelper helper)
        {
            this.ShaftId = shaftId;
            this.Helper = helper;
        }

        public abstract void Refresh(CadPlugin.RenlaTro.SewageElements.Shaft s);
        public abstract void RefreshColors(CadPlugin.RenlaTro.SewageElements.Shaft s);
        public abstract void DeleteFromDrawing();
        public abstract ElementEntities GetEntities(int id);
    }
}
