/*
 * Draws a sewer shaft in the 3D visual layout as one AutoCAD Solid3d. The solid is a cylinder from
 * CenterSMP to a cone base, united with a cone that runs on to the full shaft depth. Refresh
 * reuses the stored solid or creates and XData-tags a new one, rebuilds its body through
 * CreateShaftWithCone inside a nested transaction, then sets its colour. The solid's id is the
 * only state; IsDrawn, deletion, recolouring and GetEntities all depend on it.
 */
namespace BrameFen.CADModels.Layouts.Layouts3dVisuals
{
    using CadPlugin.Common;
    using CadPlugin.RenlaTro.SewageElements;
    using MyUtilities.Geometry;
    using System.Diagnostics;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using MyLog;
    using System;
    using System.Collections.Generic;
    using BrameFen.CADModels.Layouts.Entities;
    using Autodesk.AutoCAD.ApplicationServices;
    using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
    using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

    internal class ShaftEntityLayout3dVisual : ShaftEntity
    {
        public ObjectId Solid3d { get; private set; }
        public bool IsDrawn => Solid3d != ObjectId.Null;
        public ShaftEntityLayout3dVisual(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        {
        }

        /// <summary>
        /// Adopts an existing solid without erasing any solid this instance already holds.
        /// </summary>
        public void SetExisting(ObjectId solidId)
        {
            Solid3d = solidId;
        }

        public override void DeleteFromDrawing()
        {
            if (!IsDrawn) return;
            Helper.Doc.Erase(Solid3d);
            Solid3d = ObjectId.Null;
        }

        public override void Refresh(Shaft sh)
        {
            using (TransactionWrapper tr = Helper.Doc.StartTransaction())
            {
                Solid3d solid3d = null;
                // An existing solid is opened for write and rebuilt in place; otherwise a new one
                // is created on the layer and tagged with the network and shaft ids.
                if (IsDrawn) solid3d = tr.GetObjectWrite<Solid3d>(Solid3d);
                else
                {
                    solid3d = tr.CreateEntity<Solid3d>(Helper.LayerName);
                    Solid3d = solid3d.ObjectId;
                    Helper.XData.SaveData(tr, solid3d, new NetworkEntityData(Helper.NetworkId, sh.Id));
                }

                // A diameter below 0.001 is replaced by 0.1 so the cylinder does not get a
                // near-zero size.
                var bottomDiameter = sh.Diameter < 0.001 ? 0.1 : sh.Diameter;
                CreateShaftWithCone(solid3d, CADGraphicsConverter.ToCADPoint(sh.CenterSMP),
                    CADGraphicsConverter.ToCADPoint(sh.CenterDMP), bottomDiameter, sh.DiameterCover, sh.ConeDepth, sh.TotalDepth);

                solid3d.Color = Helper.GetColor(sh);
                tr.Commit();
            }
        }

        /// <summary>
        /// Builds the cylinder into the given solid and unites a separately created cone with it;
        /// dmp is not read.
        /// </summary>
        private void CreateShaftWithCone(Solid3d solid3d, Point3d smp, Point3d dmp, double bottomDiameter,
            double topDiameter, double coneHeight, double totalDepth)
        {
            using (TransactionWrapper tr = Helper.Doc.StartTransaction())
            {
                // shaft direction
                var dirVector = new Vector3d(0, 0, totalDepth);
                // The cone base lies coneHeight short of the full depth along the shaft axis. With
                // totalDepth 3 and coneHeight 0.6, coneVector is (0,0,2.4), so the cylinder spans
                // 2.4 and the cone the last 0.6.
                var coneVector = dirVector.Add(dirVector.GetNormal().Negate() * coneHeight);
                var coneBasePoint = smp.Add(coneVector);

                var points = new List<MyUtilities.Geometry.Point3d>()
                {
                    CADGraphicsConverter.FromCADPoint(smp),
                    CADGraphicsConverter.FromCADPoint(coneBasePoint)
                };
                // Diameters are rounded to three decimals before building; for example, 1.00049
                // becomes 1.0.
                bottomDiameter = Math.Round(bottomDiameter, 3);
                topDiameter = Math.Round(topDiameter, 3);
                var cyl = CADSolid3dHelper.CreateCylinderAlongPath(tr, points, bottomDiameter, solid3d);
                var cone = CADSolid3dHelper.CreateEccentricCutCone(tr, coneBasePoint, smp.Add(dirVector), bottomDiameter, topDiameter);
                try
                {
                    // If the union fails, the error is logged and the solid keeps just the
                    // cylinder.
                    cyl.BooleanOperation(BooleanOperationType.BoolUnite, cone);
                }
                catch (Exception)
                {
                    var error = "Visual3d Shaft: failed creating Cone";
                    MyLog.MyTraceSource.Error(error);
                    Debug.WriteLine(error);
                }
                // The cone is a solid of its own in the drawing; once united (or not), it is erased.
                cone.Erase();

                tr.Commit();
            }
        }

        /// <summary>
        /// Recolours the solid only when it is drawn; the geometry is left as it is.
        /// </summary>
        public override void RefreshColors(Shaft s)
        {
            if (!IsDrawn) return;
            using (TransactionWrapper tr = Helper.Doc.StartTransaction())
            {
                var sh = tr.GetObjectWrite<Solid3d>(Solid3d);
                sh.Color = Helper.GetColor(s);
                tr.Commit();
            }
        }

        /// <summary>
        /// id is not read; returns the solid id when drawn, otherwise an empty set.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            ElementEntities entities = new ElementEntities();
            if (IsDrawn)
            {
                entities.Entities.Add(Solid3d);
            }
            return entities;
        }
    }
}
