/*
 * Abstract base for point selection that holds the document, the main and terrain polyline ids,
 * the loading manager and a shared temporary marker. Subclasses implement GetPoints, and callers
 * can release the marker later through DeleteMarker.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs
{
    public abstract class PointsSelection
    {
        protected PointSelections.TempMarker mainPathMarker;

        public bool ManuallyDeleteMarker { get; set; } = false;

        protected PointsSelection(Document doc, ObjectId poly3dId, ILoadedPointsManager loadingMgr, ObjectId? terrainPoly3d = null)
        {
            this.doc = doc;
            this.mainPoly3dId = poly3dId;
            this.loadingMgr = loadingMgr;
            // A null terrain id is stored as ObjectId.Null, so subclasses test against
            // ObjectId.Null instead of checking for null.
            this.terrainPoly3dId = terrainPoly3d ?? ObjectId.Null;
        }

        public abstract IEnumerable<ILoadedPoints> GetPoints();

        public void DeleteMarker()
        {
            // A second call does nothing, because the field is nulled after disposal and the call
            // is null-conditional.
            this.mainPathMarker?.Dispose();
            this.mainPathMarker = null;
        }

        protected Document doc { get; }
        protected ObjectId mainPoly3dId { get; }
        protected ObjectId terrainPoly3dId { get; set; }
        protected ILoadedPointsManager loadingMgr { get; }
    }
}
