/*
 * Draws a shaft in a 3D layout as three circles: one at the SMP center, one at the DMP center and
 * one at the cone bottom. Refresh opens a transaction and either creates the circles and tags them
 * with network XData, or opens the existing ones for write. It then passes them to refresh, which
 * sets centers, colors and diameters from the shaft. IsDrawn requires all three ids, so
 * DeleteFromDrawing, RefreshColors and GetEntities act only when every circle is known.
 */
using CadPlugin.Common;
using CadPlugin;
using MyUtilities.Extensions;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.RenlaTro.SewageElements;
using BrameFen.CADModels.Layouts.Entities;

namespace BrameFen.CADModels.Layouts.Layout3ds
{
    class ShaftEntityLayout3d : ShaftEntity
    {
        public bool IsDrawn => CircleSMP != ObjectId.Null && CircleDMP != ObjectId.Null && CircleConeBottom != ObjectId.Null;

        public ObjectId CircleSMP { get; private set; } = ObjectId.Null;
        public ObjectId CircleDMP { get; private set; } = ObjectId.Null;
        public ObjectId CircleConeBottom { get; private set; } = ObjectId.Null;

        public ShaftEntityLayout3d(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        {
        }

        /// <summary>
        /// Only the SMP and DMP ids are checked. A null cone id is accepted but leaves IsDrawn
        /// false, so the next Refresh creates three new circles.
        /// </summary>
        public void SetFromExisting(ObjectId smpId, ObjectId dmpId, ObjectId coneBottom)
        {
            if (smpId == ObjectId.Null || dmpId == ObjectId.Null)
            {
                throw new MyExceptions.NotSupportedException("Both Smp and Dmp circles must be set!");
            }

            DeleteFromDrawing();
            CircleSMP = smpId;
            CircleDMP = dmpId;
            CircleConeBottom = coneBottom;
        }

        public override void DeleteFromDrawing()
        {
            if (IsDrawn == false)
            {
                return;
            }

            Helper.Doc.Erase(CircleSMP, CircleDMP, CircleConeBottom);
            CircleSMP = ObjectId.Null;
            CircleDMP = ObjectId.Null;
            CircleConeBottom = ObjectId.Null;
        }

        void refresh(Circle cSmp, Circle cDmp, Circle cCone, Shaft sh)
        {
            if (sh == null)
            {
                return;
            }

            cSmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP);
            cDmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterDMP);
            // The cone bottom is the SMP center shifted along Z by TotalDepth minus ConeDepth. For
            // example, TotalDepth 3.0 and ConeDepth 0.6 shift it by 2.4.
            cCone.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, sh.TotalDepth - sh.ConeDepth)));

            cSmp.Color = Helper.GetColor(sh);
            cDmp.Color = Helper.GetColor(sh);
            cCone.Color = Helper.GetColor(sh);

            // A diameter within 1e-05 of zero, such as 0.000005, is written back to the shaft
            // itself as 0.0001 and logged. This changes the shaft, not just the circle.
            if (DoubleHelper.AreEqual(0, sh.Diameter, 1e-05))
            {
                sh.Diameter = 0.0001;
                MyLog.MyTraceSource.Warning($"Shaft {ShaftId} has diameter of 0.0, and is corrected to 0.0001");
            }

            cSmp.Diameter = sh.Diameter;
            // A zero cover diameter is replaced with 0.0001 on the circle only, not on the shaft.
            cDmp.Diameter = DoubleHelper.AreEqual(0, sh.DiameterCover, 1e-05) ? 0.0001 : sh.DiameterCover;
            // The cone circle reuses the shaft diameter, which has already been corrected above.
            cCone.Diameter = sh.Diameter;
        }

        public override void Refresh(Shaft s)
        {
            Database db = Helper.Doc.Database;
            using (var tr = Helper.Doc.StartTransaction())
            {
                Circle csmp1, csmp2, cone;
                // If any of the three ids is null, three new circles are created, their ids
                // stored, and each tagged with the network id and the shaft id.
                if (IsDrawn == false)
                {
                    csmp1 = tr.CreateEntity<Circle>(Helper.LayerName);
                    csmp2 = tr.CreateEntity<Circle>(Helper.LayerName);
                    cone = tr.CreateEntity<Circle>(Helper.LayerName);

                    CircleSMP = csmp1.ObjectId;
                    CircleDMP = csmp2.ObjectId;
                    CircleConeBottom = cone.ObjectId;

                    NetworkEntityData networkData = new NetworkEntityData(Helper.NetworkId, s.Id);
                    Helper.XData.SaveData(tr, csmp1, networkData);
                    Helper.XData.SaveData(tr, csmp2, networkData);
                    Helper.XData.SaveData(tr, cone, networkData);
                }
                else
                {
                    // The as casts yield null when an id does not refer to a Circle.
                    csmp1 = tr.Tr.GetObject(CircleSMP, OpenMode.ForWrite) as Circle;
                    csmp2 = tr.Tr.GetObject(CircleDMP, OpenMode.ForWrite) as Circle;
                    cone = tr.Tr.GetObject(CircleConeBottom, OpenMode.ForWrite) as Circle;
                }

                refresh(csmp1, csmp2, cone, s);

                tr.Commit();
            }
        }

        public override void RefreshColors(Shaft s)
        {
            if (IsDrawn == false)
            {
                return;
            }

            using (var tr = Helper.Doc.StartTransaction())
            {
                Entity csmp1, csmp2, cone;
                csmp1 = tr.Tr.GetObject(CircleSMP, OpenMode.ForWrite) as Entity;
                csmp2 = tr.Tr.GetObject(CircleDMP, OpenMode.ForWrite) as Entity;
                cone = tr.Tr.GetObject(CircleConeBottom, OpenMode.ForWrite) as Entity;

                // Only colors change here; when the shaft is not fully drawn, no transaction is
                // opened.
                csmp1.Color = Helper.GetColor(s);
                csmp2.Color = Helper.GetColor(s);
                cone.Color = Helper.GetColor(s);

                tr.Commit();
            }
        }

        public override ElementEntities GetEntities(int id)
        {
            var entities = new ElementEntities();
            if (IsDrawn == false)
            {
                return entities;
            }

            entities.Entities.Add(CircleSMP);
            entities.Entities.Add(CircleDMP);
            entities.Entities.Add(CircleConeBottom);

            return entities;
        }
    }
}
