/*
 * Gives the DIN layout a shaft entity that draws nothing: every operation is a no-op, IsDrawn is
 * always false and GetEntities returns an empty collection.
 */
namespace BrameFen.CADModels.Layouts.LayoutDINs
{
    using CadPlugin.Common;
    using CadPlugin.RenlaTro.SewageElements;
    using MyUtilities.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Colors;
    using BrameFen.CADModels.Layouts.Entities;

    internal class ShaftEntityLayoutDIN : ShaftEntity
    {
		/// <summary>
		/// Fixed at false, so callers see no drawn geometry for DIN shafts.
		/// </summary>
		public bool IsDrawn => false;

        public ShaftEntityLayoutDIN(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        {
        }

        public void SetExisting()
        {
        }

        public override void DeleteFromDrawing()
        {
        }

        public override void Refresh(Shaft sh)
        {
        }

        public override void RefreshColors(Shaft s)
        {
        }

        public override ElementEntities GetEntities(int id)
        {
            return new ElementEntities();
        }
    }
}
