/*
 * Shows a shaft in the 3D layout as three circles in model space: one at the SMP centre, one at
 * the DMP centre, and one at the cone bottom, which is offset from the SMP centre along Z. The
 * only state is the three circle ids, and IsDrawn needs all of them to be set. Refresh opens or
 * creates the circles in one transaction, then refresh positions, colours and sizes them from the
 * Shaft. SetFromExisting links circles that already exist in the drawing, so a later Refresh
 * updates them instead of adding new ones.
 */
using System;
using System.Linq;
using MyUtilities.Geometry;
using MyUtilities.Extensions;
using SewageKSopt;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds
{
    class ShaftEntityLayout3d : ShaftEntity
    {
        /// <summary>
        /// Returns if the shaft is displayed in the drawing
        /// </summary>
        public bool IsDrawn
        {
            get
            {
                // A shaft linked without a cone-bottom circle counts as not drawn until Refresh
                // creates that circle.
                return (CircleSMP != ObjectId.Null) && (CircleDMP != ObjectId.Null) && (CircleConeBottom != ObjectId.Null);
            }
        }

        public ObjectId CircleSMP { get; private set; } = ObjectId.Null;

        public ObjectId CircleDMP { get; private set; } = ObjectId.Null;

        public ObjectId CircleConeBottom { get; private set; } = ObjectId.Null;

        /// <summary>
        /// No circles exist yet; the first Refresh creates all three.
        /// </summary>
        public ShaftEntityLayout3d(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        { }

        /// <summary>
        /// System to set a reference of Shaft-Circles from Drawing, as if it's linked, so that event's will not make a difference any more.
        /// </summary>
        public void SetFromExisting(ObjectId smpId, ObjectId dmpId, ObjectId coneBottom)
        {
            // The cone-bottom id may be Null; in that case IsDrawn stays false and the next
            // Refresh creates only that circle.
            if (smpId == ObjectId.Null || dmpId == ObjectId.Null) throw new MyExceptions.NotSupportedException("Both Smp and Dmp circles must be set!");
            // Circles drawn earlier are erased only when all three ids were set, because
            // DeleteFromDrawing checks IsDrawn.
            DeleteFromDrawing();
            CircleSMP = smpId;
            CircleDMP = dmpId;
            CircleConeBottom = coneBottom;
        }

        public override void DeleteFromDrawing()
        {
            // When only some ids are set, IsDrawn is false, so nothing is erased and no id is
            // cleared.
            if (!IsDrawn) return; // nothing to delete, if it's not drawn!

            var doc = Helper.Doc;
            var db = doc.Database;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var space = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                // The ids are opened as DBObject rather than Circle, so any entity kind linked
                // through SetFromExisting can be erased.
                var c1 = tr.GetObjectWrite<DBObject>(CircleSMP);
                var c2 = tr.GetObjectWrite<DBObject>(CircleDMP);
                var c3 = tr.GetObjectWrite<DBObject>(CircleConeBottom);
                c1.Erase();
                c2.Erase();
                c3.Erase();
                CircleSMP = ObjectId.Null;
                CircleDMP = ObjectId.Null;
                CircleConeBottom = ObjectId.Null;

                // The ids are cleared after the erase, so IsDrawn reports false and a
                // later Refresh creates new circles.
                tr.Commit();
            }
        }

        #region Refreshing

        /// <summary>
        /// A null shaft leaves the circles as they are, so circles created by this Refresh keep
        /// their default geometry.
        /// </summary>
        private void refresh(Circle cSmp, Circle cDmp, Circle cCone, Shaft sh)
        {
            if (sh == null) return;
            cSmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP);
            cDmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterDMP);
            // The cone circle sits at the SMP centre moved along Z by TotalDepth minus ConeDepth;
            // for example, a depth of 3.0 and a cone of 0.5 give an offset of (0, 0, 2.5).
            cCone.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, sh.TotalDepth - sh.ConeDepth)));

            cSmp.Color = this.Helper.Colors.ShaftColor;
            cDmp.Color = this.Helper.Colors.ShaftColor;
            cCone.Color = this.Helper.Colors.ShaftColor;

            // The corrected value is written back into the Shaft object itself, so the model keeps
            // 0.0001 after this call.
            if (System.DoubleHelper.AreEqual(0, sh.Diameter, 1e-05))
            {
                sh.Diameter = 0.0001;
                MyLog.MyTraceSource.Warning($"Shaft {ShaftId} has diameter of 0.0, and is corrected to 0.0001");
            }

            cSmp.Diameter = sh.Diameter;
            // The DMP circle uses the cover diameter (a zero one replaced with 0.0001 on the circle
            // only); the SMP and cone circles use the shaft diameter.
            cDmp.Diameter = System.DoubleHelper.AreEqual(0, sh.DiameterCover, 1e-05) ? 0.0001 : sh.DiameterCover;
            cCone.Diameter = sh.Diameter;
        }

        /// <summary>
        /// Runs in a single transaction, so creating the circles and setting their geometry are
        /// committed together.
        /// </summary>
        public override void Refresh(Shaft s)
        {
            var doc = Helper.Doc;
            var db = doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var space = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Circle c1, c2, c3;
                // If any circle id is missing, only the missing circles are created; circles
                // that are already set are reused.
                if (!IsDrawn)
                {
                    // After SetFromExisting(smp, dmp, Null), c1 and c2 reopen the linked circles
                    // and only c3 is created, after which all three ids are set.
                    c1 = CircleSMP == ObjectId.Null ? tr.CreateEntity<Circle>(space, Helper.LayerName) : tr.GetObjectWrite<Circle>(CircleSMP);
                    c2 = CircleDMP == ObjectId.Null ? tr.CreateEntity<Circle>(space, Helper.LayerName) : tr.GetObjectWrite<Circle>(CircleDMP);
                    c3 = CircleConeBottom == ObjectId.Null ? tr.CreateEntity<Circle>(space, Helper.LayerName) : tr.GetObjectWrite<Circle>(CircleConeBottom);
                    this.CircleSMP = c1.ObjectId;
                    this.CircleDMP = c2.ObjectId;
                    this.CircleConeBottom = c3.ObjectId;
                }
                else
                {
                    c1 = tr.GetObjectWrite<Circle>(CircleSMP);
                    c2 = tr.GetObjectWrite<Circle>(CircleDMP);
                    c3 = tr.GetObjectWrite<Circle>(CircleConeBottom);
                }
                refresh(c1, c2, c3, s);
                tr.Commit();
            }

        }

        /// <summary>
        /// Opens the circles as Entity, because only Color is changed; nothing happens while any id
        /// is missing.
        /// </summary>
        public override void RefreshColors()
        {
            if (!IsDrawn) return;

            var doc = Helper.Doc;
            using (var tr = doc.StartTransaction())
            {

                Entity c1 = null, c2 = null, c3 = null;
                c1 = tr.GetObjectWrite<Entity>(CircleSMP);
                c2 = tr.GetObjectWrite<Entity>(CircleDMP);
                c3 = tr.GetObjectWrite<Entity>(CircleConeBottom);
                c1.Color = Helper.Colors.ShaftColor;
                c2.Color = Helper.Colors.ShaftColor;
                c3.Color = Helper.Colors.ShaftColor;

                tr.Commit();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The id argument is not used by this code; the list holds all three circles or none of
        /// them.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var ret = new ElementEntities();
            if (this.IsDrawn)
            {
                ret.Entities.Add(this.CircleSMP);
                ret.Entities.Add(this.CircleDMP);
                ret.Entities.Add(this.CircleConeBottom);
            }
            return ret;
        }


        #endregion
    }
}
