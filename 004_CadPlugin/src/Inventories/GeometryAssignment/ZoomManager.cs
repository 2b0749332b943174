using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.GeometryAssignment.View;

namespace CadPlugin.Inventories.GeometryAssignment
{
    /// <summary>
    /// Zooms the document to the objects being assigned, with the margin (percent) the user set.
    /// </summary>
    class ZoomManager
    {
        private readonly Document doc;
        private readonly ZoomValue zoom;

        public ZoomManager(Document doc, ZoomValue zoom)
        {
            this.doc = doc;
            this.zoom = zoom;
        }

        public void ZoomToObjects(IEnumerable<ObjectId> ids)
        {
            doc.ZoomToEntities(ids, zoom.Value);
        }
    }
}
