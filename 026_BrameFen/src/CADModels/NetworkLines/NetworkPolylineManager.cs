/*
 * Draws the network's main path as two 3D polylines in the given document, one through SMP points
 * and one through DMP points, and remembers their object ids. Update erases whatever the stored
 * ids point to and builds point lists from the shafts and their outgoing pipes according to a
 * NetworkLineSettings. It then creates the polylines in one transaction. AssignExisting lets the
 * manager take over polylines already in the drawing, so the next Update or Delete erases them.
 */
using CadPlugin.Common;
using CadPlugin.RenlaTro.Networks;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.NetworkLines
{
    public class NetworkPolylineManager
    {
        private Document doc;

        public ObjectId PolylineSMPId { get; private set; }

        public ObjectId PolylineDMPId { get; private set; }

        public NetworkPolylineManager(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// The ids are not checked here; Delete later skips a null id.
        /// </summary>
        public void AssignExisting(ObjectId plSMPId, ObjectId plDMPId)
        {
            PolylineSMPId = plSMPId;
            PolylineDMPId = plDMPId;
        }

        /// <summary>
        /// Deletes current polylines and makes a new one.
        /// </summary>
        /// <param name="network"></param>
        public void Update(ISewageNetwork network, NetworkLineSettings settings)
        {
            Delete();

            var shaftList = network.GetMainPathShafts();

            List<Point3d> points3dList_SMP = new List<Point3d>();
            List<Point3d> points3dList_DMP = new List<Point3d>();

            foreach (var currentShaft in shaftList)
            {                
                //SMP                
                var prevPipe = network.GetPrevious(currentShaft) as CadPlugin.RenlaTro.SewageElements.Pipe;
                var nextPipe = network.GetNext(currentShaft) as CadPlugin.RenlaTro.SewageElements.Pipe;
                
                // For each shaft the SMP order is: the centre at the previous pipe's end height
                // (DrawSMP2, skipped when the previous element is not a Pipe), then the centre
                // itself (DrawSMP), then points along the outgoing pipe.
                if (settings.IsDrawnSMP)
                {
                    if (settings.DrawSMP2 && prevPipe != null)
                    {
                        points3dList_SMP.Add(CADGraphicsConverter.ToCADPoint(currentShaft.CenterSMP).GetOnZ(prevPipe.End.Z));
                    }                    
                    if (settings.DrawSMP)
                    {
                        points3dList_SMP.Add(CADGraphicsConverter.ToCADPoint(currentShaft.CenterSMP));
                    }                    
                    if (nextPipe != null)
                    {
                        var nextPipeSegments = nextPipe.Segments.ToList();
                        for (var i = 0; i < nextPipeSegments.Count; i++)
                        {                            
                            var currentPipeSegment = nextPipeSegments[i];

                            // The outer start and end of the pipe follow DrawRAP, and inner starts
                            // and ends follow DrawLHP. Example with three segments: RAP alone adds
                            // the start of segment 0 and the end of segment 2. LHP alone adds end
                            // 0, start 1, end 1 and start 2.
                            if (i == 0 && settings.DrawRAP || i > 0 && settings.DrawLHP)
                                points3dList_SMP.Add(CADGraphicsConverter.ToCADPoint(currentPipeSegment.Start));
                            
                            // With DrawKMP, an arc segment adds its middle point between its start
                            // and end.
                            if (settings.DrawKMP && currentPipeSegment.IsArc)
                            {
                                points3dList_SMP.Add(CADGraphicsConverter.ToCADPoint(currentPipeSegment.GetMiddlePoint()));
                            }

                            bool isLastSegment = i + 1 == nextPipeSegments.Count;

                            if (isLastSegment && settings.DrawRAP || !isLastSegment && settings.DrawLHP)
                                points3dList_SMP.Add(CADGraphicsConverter.ToCADPoint(currentPipeSegment.End));
                        }
                    }
                }

                //DMP
                if (settings.IsDrawnDMP)
                {                    
                    if (settings.IsDrawnDMP)
                    {
                        // The DMP point keeps the SMP centre's X and Y but takes the DMP centre's
                        // height.
                        points3dList_DMP.Add(CADGraphicsConverter.ToCADPoint(currentShaft.CenterSMP.GetOnZ(currentShaft.CenterDMP.Z)));
                    }
                }
            }

            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                //SMP    
                if (settings.IsDrawnSMP)
                {
                    // When IsDrawnSMP is false, no SMP polyline is made, and PolylineSMPId stays
                    // null after the Delete at the start.
                    Polyline3d pl = tw.CreateEntity<Polyline3d>();
                    pl.AddPoints(points3dList_SMP.ToArray());
                    PolylineSMPId = pl.Id;
                }

                //DMP           
                if (settings.IsDrawnDMP)
                {                    
                    Polyline3d pl = tw.CreateEntity<Polyline3d>();
                    pl.AddPoints(points3dList_DMP.ToArray());
                    pl.Color = Color.FromColor(System.Drawing.Color.Green);
                    PolylineDMPId = pl.Id;                    
                }
            }
        }

        public void Delete(TransactionWrapper tw = null)
        {
            // Null ids are skipped, so calling Delete before any Update does nothing. With a
            // transaction, the entity is opened for write and erased inside it; otherwise the
            // document erases it.
            void delete(ObjectId id)
            {
                if (id.IsNull)
                    return;
                if (tw != null)
                    tw.GetObjectWrite<Entity>(id).Erase();
                else
                    doc.Erase(id);
            }

            delete(PolylineSMPId);            
            delete(PolylineDMPId);            
            
            // The ids are reset so that a later Delete cannot try to erase the same objects again.
            PolylineSMPId = ObjectId.Null;            
            PolylineDMPId = ObjectId.Null;            
        }
    }
}
