/*
 * Keeps the ObjectId of the one Solid3d that shows a shaft in the 3D layout. Refresh reuses that
 * solid, or creates one on the helper's layer, and builds its geometry from the shaft's SMP,
 * diameters and depths. CreateShaftWithCone makes a vertical cylinder from the SMP up to the cone
 * start, adds an eccentric cut cone above it, and unites the two. Deleting erases the solid and
 * clears the id, so IsDrawn turns false.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using MyUtilities.Geometry;

using CadPlugin.Common;
using CadPlugin.CommonUI;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Helpers;
using CadPlugin.RenlaTro.Infrastructure;
using CadPlugin.RenlaTro.SewageElements;
using BlockTableRecord = Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals
{
    class ShaftEntityLayout3dVisual : ShaftEntity
    {
        public ObjectId Solid3d { get; private set; }
        public bool IsDrawn => Solid3d != ObjectId.Null;

        public ShaftEntityLayout3dVisual(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        {
        }

        

        public void SetExisting(ObjectId solidId)
        {
            Solid3d = solidId;
        }


        public override void DeleteFromDrawing()
        {
            if (!IsDrawn) return;

            var db = Helper.Doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite);
                // Only Solid3d is erased; the model-space record opened above takes no part in it.
                var obj = tr.GetObjectWrite<DBObject>(Solid3d);
                obj.Erase();
                tr.Commit();
                // Reset after the commit, so a later call sees the shaft as not drawn.
                Solid3d = ObjectId.Null;
            }
        }
        

        public override void Refresh(Shaft sh)
        {
            using (var tr = Helper.Doc.StartTransaction())
            {
                Solid3d solid = null;

                if (IsDrawn)
                    solid = tr.GetObjectWrite<Solid3d>(Solid3d);
                else
                {
                    // A new solid's id is stored at once, so later refreshes reuse the same
                    // entity.
                    solid = tr.CreateEntity<Solid3d>(Helper.LayerName);
                    Solid3d = solid.ObjectId;
                }

                // Diameter is the bottom (cylinder) diameter and DiameterCover is the top diameter
                // of the cone.
                CreateShaftWithCone(solid, sh.CenterSMP.ToCADPoint(), sh.CenterDMP.ToCADPoint(),
                    sh.Diameter, sh.DiameterCover, sh.ConeDepth, sh.TotalDepth);

                solid.Color = Helper.Colors.ShaftColor;
                tr.Commit();
            }
        }

        private void CreateShaftWithCone(Solid3d solid3d, Point3d smp, Point3d dmp, 
            double bottomDiameter, double topDiameter, double coneHeight, double totalDepth)
        {
            // Runs in its own transaction, which commits before the caller's transaction commits.
            using (var tr = Helper.Doc.StartTransaction())
            {
                var tdata = new TransactionData(tr);
                var verticalVector = new Vector3d(0, 0, totalDepth);
                // The cone height is taken off the full depth along the same axis. For example,
                // totalDepth 3 and coneHeight 0.6 give coneVector (0,0,2.4), so the cylinder ends
                // 2.4 above smp and the cone runs from there to smp + 3.
                var coneVector = verticalVector.Add(verticalVector.GetNormal().Negate() * coneHeight);
                var onConeBottom = smp.Add(coneVector);

                var path = new List<MyUtilities.Geometry.Point3d>
                        { smp.FromCADPoint(), onConeBottom.FromCADPoint()
                        };
                // The cylinder is written into the passed solid, and result is the body that the
                // cone is merged into.
                var result = tdata.GetAsWrapper().CreateCylinderAlongPath(path, bottomDiameter, solid3d);
                var cone = tdata.GetAsWrapper().CreateEccentricCutCone(onConeBottom, smp.Add(verticalVector), bottomDiameter, topDiameter);
                result.BooleanOperation(BooleanOperationType.BoolUnite, cone);
                // After the union, the cone's volume is part of result, so the separate cone
                // entity is erased and only the united solid remains.
                cone.Erase();
                tr.Commit();
            }
        }

        public override void RefreshColors()
        {
            if (!IsDrawn) return;

            using (var tr = Helper.Doc.StartTransaction())
            {
                var solid = tr.GetObjectWrite<Solid3d>(Solid3d);
                solid.Color = Helper.Colors.ShaftColor;
                tr.Commit();
            }
        }

        /// <summary>
        /// The id argument is not read; the result holds at most the one solid id.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var result = new ElementEntities();
            if (IsDrawn)
                result.Entities.Add(Solid3d);
            return result;
        }

    }
}
