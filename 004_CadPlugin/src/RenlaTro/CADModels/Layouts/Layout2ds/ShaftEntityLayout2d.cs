/*
 * Draws a shaft as two circles, SMP and DMP. Their centres come from the shaft's two centre
 * points, flattened to elevation 0, and their sizes from the shaft diameter and cover diameter.
 * Refresh creates both circles on the helper's layer when they are not drawn, otherwise opens them
 * for write, then applies geometry and colour in one transaction. The shaft counts as drawn only
 * while both ids are set.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Colors;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;
using MyUtilities.Cad;
using MyUtilities.IoC;
using MyUtilities.SimpleBinaryStorage.Holders;
using MyUtilities.Ninject;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds {
    class ShaftEntityLayout2d : ShaftEntity {
        public bool IsDrawn => CircleSMP != ObjectId.Null && CircleDMP != ObjectId.Null;

        public ObjectId CircleSMP { get; private set; } = ObjectId.Null;
        public ObjectId CircleDMP { get; private set; } = ObjectId.Null;

        public ShaftEntityLayout2d(int shaftId, LayoutHelper helper):base(shaftId, helper) {

        }

        /// <summary>
        /// Both ids are required because IsDrawn needs both. The circles referenced so far are
        /// erased before the new ids are adopted.
        /// </summary>
        public void SetFromExisting(ObjectId smpId, ObjectId dmpId) {
            if (smpId == ObjectId.Null || dmpId == ObjectId.Null)
                throw new MyExceptions.NotSupportedException("Both Smp and Dmp circles must be set!");

            DeleteFromDrawing();
            CircleSMP = smpId;
            CircleDMP = dmpId;
        }

        public override void DeleteFromDrawing() {
            if (!IsDrawn) return;
            Database db = Helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Circle smp = tr.GetObject(CircleSMP, OpenMode.ForWrite) as Circle;
                Circle dmp = tr.GetObject(CircleDMP, OpenMode.ForWrite) as Circle;
                // Both circles are erased without an IsErased check, and both ids are cleared in
                // the same transaction.
                smp.Erase();
                dmp.Erase();
                CircleSMP = ObjectId.Null;
                CircleDMP = ObjectId.Null;
                tr.Commit();
            }
        }

        void refresh(Circle cSmp, Circle cDmp, Shaft sh) {
            // A null shaft leaves the circles unchanged; on first draw, this means the newly
            // created circles keep their default geometry.
            if (sh == null) return;
            cSmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP).GetWithHeight(0);
            cDmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterDMP).GetWithHeight(0);

            cSmp.Color = Helper.Colors.ShaftColor;
            cDmp.Color = Helper.Colors.ShaftColor;

            // Both the shaft's own Diameter and the circle are changed. For example, a diameter of
            // 0 becomes 0.0001 and a warning is logged; the next refresh then sees 0.0001 and does
            // not warn again.
            if (DoubleHelper.AreEqual(0, sh.Diameter)) {
                sh.Diameter = 0.0001;
                MyTraceSource.Warning($"Shaft {ShaftId} has diameter of 0.0, and is corrected to 0.0001");
            }

            cSmp.Diameter = sh.Diameter;
            // A zero cover diameter is replaced with 0.0001 on the circle only, not on the shaft.
            cDmp.Diameter = DoubleHelper.AreEqual(0, sh.DiameterCover) ? 0.0001 : sh.DiameterCover;
        }

        public override void Refresh(Shaft sh) {
            Database db = Helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Circle cSmp, cDmp;

                // The new ids are stored right away, so later calls treat the shaft as drawn.
                if (!IsDrawn) {
                    cSmp = tr.CreateEntity<Circle>(btr: btr, layerName: Helper.LayerName);
                    cDmp = tr.CreateEntity<Circle>(btr: btr, layerName: Helper.LayerName);
                    CircleSMP = cSmp.ObjectId;
                    CircleDMP = cDmp.ObjectId;
                }
                else {
                    cSmp = tr.GetObjectWrite<Circle>(CircleSMP);
                    cDmp = tr.GetObjectWrite<Circle>(CircleDMP);
                }

                refresh(cSmp, cDmp, sh);
                tr.Commit();
            }
        }

        public override void RefreshColors() {
            if (!IsDrawn) return;
            // Only the colour changes here, so both circles are opened simply as Entity.
            using (TransactionWrapper tr = Helper.Doc.StartTransaction()) {
                Entity smp = tr.GetObjectWrite<Entity>(CircleSMP);
                Entity dmp = tr.GetObjectWrite<Entity>(CircleDMP);

                smp.Color = Helper.Colors.ShaftColor;
                dmp.Color = Helper.Colors.ShaftColor;
                
                tr.Commit();
            }
        }

        /// <summary>
        /// Returns SMP and then DMP, or nothing if either circle is missing.
        /// </summary>
        public override ElementEntities GetEntities(int id) {
            ElementEntities ents = new ElementEntities();

            if (IsDrawn) {
                ents.Entities.Add(CircleSMP);
                ents.Entities.Add(CircleDMP);
            }

            return ents;
        }
    }
}
