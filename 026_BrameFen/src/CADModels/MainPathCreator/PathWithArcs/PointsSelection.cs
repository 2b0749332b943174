/*
 * Base for point-selection strategies. It stores the document, the main and optional terrain
 * polyline ids and the loading manager, and it holds the temporary marker that subclasses create
 * while selecting and that DeleteMarker disposes.
 */
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using System.Collections.Generic;
using MyExceptions;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    public abstract class PointsSelection
    {
        //Marker makes "selected path" red etc.
        protected PointSelections.TempMarker mainPathMarker;

        /// <summary>
        /// When false, AutoSelection leaves the marker in the drawing after GetPoints, to be
        /// removed later by DeleteMarker.
        /// </summary>
        public bool ManuallyDeleteMarker { get; set; } = false;


        protected Document doc { get; }
        protected ObjectId mainPoly3dId { get; }
        protected ObjectId terrainPoly3dId { get; set; }
        protected ILoadedPointsManager loadingMgr { get; }

        public abstract IEnumerable<ILoadedPoints> GetPoints();



        protected PointsSelection(Document doc, ObjectId poly3dId, ILoadedPointsManager loadingMgr, ObjectId? terrainPoly3d = null)
        {
            this.doc = doc;
            this.mainPoly3dId = poly3dId;
            this.loadingMgr = loadingMgr;
            // A missing terrain id is stored as ObjectId.Null, which subclasses compare against.
            terrainPoly3dId = terrainPoly3d ?? ObjectId.Null;
        }



        public void DeleteMarker()
        {
            // The null check plus clearing the field mean that calling this twice, or before any
            // marker exists, does nothing.
            mainPathMarker?.Dispose();
            mainPathMarker = null;
        }
    }
}
