/*
 * Represents one shaft in the 2D layout as two circles, one at the SMP center and one at the DMP
 * center. Both ids must be set together, and IsDrawn requires both. Adopting existing circles
 * first erases the ones held before. RefreshColors and GetEntities act only while both circles
 * exist.
 */
using CadPlugin.Common;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.Layouts.Entities;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.Layouts.Layout2ds
{
    internal class ShaftEntityLayout2d : ShaftEntity
    {
        public bool IsDrawn
        {
            get
            {
                return this.CircleSMP != ObjectId.Null && this.CircleDMP != ObjectId.Null;
            }
        }

        public ObjectId CircleSMP { get; private set; } = ObjectId.Null;
        public ObjectId CircleDMP { get; private set; } = ObjectId.Null;

        public ShaftEntityLayout2d(int shaftId, LayoutHelper helper) : base(shaftId, helper)
        {
        }

        public void SetFromExisting(ObjectId smpId, ObjectId dmpId)
        {
            // Rejects a half-set pair, so IsDrawn never sees just one of the two circles.
            if (smpId == ObjectId.Null || dmpId == ObjectId.Null)
                throw new MyExceptions.NotSupportedException("Both Smp and Dmp circles must be set!");

            this.DeleteFromDrawing();
            this.CircleSMP = smpId;
            this.CircleDMP = dmpId;
        }
        public override void DeleteFromDrawing()
        {
            // Erases both circles in one call and clears both ids.
            if (!IsDrawn) return;
            this.Helper.Doc.Erase(this.CircleSMP, this.CircleDMP);
            this.CircleSMP = ObjectId.Null;
            this.CircleDMP = ObjectId.Null;
        }

        private void refresh(Circle cSmp, Circle cDmp, CadPlugin.RenlaTro.SewageElements.Shaft sh)
        {
            if (sh == null) return;

            // Both centers are placed at height 0, whatever the Z values of the shaft points are.
            cSmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterSMP).GetWithHeight(0);
            cDmp.Center = CADGraphicsConverter.ToCADPoint(sh.CenterDMP).GetWithHeight(0);
            cSmp.Color = this.Helper.GetColor(sh);
            cDmp.Color = this.Helper.GetColor(sh);
            // Values within 0.00001 of zero count as zero. For example, a shaft diameter of
            // 0.000004 is set to 0.0001 on the shaft object itself and a warning is logged.
            if (DoubleHelper.AreEqual(0, sh.Diameter, 0.00001))
            {
                sh.Diameter = 0.0001;
                MyLog.MyTraceSource.Warning($"Shaft {this.ShaftId} has diameter of 0.0, and is corrected to 0.0001");
            }
            cSmp.Diameter = sh.Diameter;
            // A zero cover diameter is replaced with 0.0001 on the circle only, not on the shaft.
            cDmp.Diameter = DoubleHelper.AreEqual(0, sh.DiameterCover, 0.00001) ? 0.0001 : sh.DiameterCover;
        }

        public override void Refresh(CadPlugin.RenlaTro.SewageElements.Shaft sh)
        {
            return;
        }

        public override void RefreshColors(CadPlugin.RenlaTro.SewageElements.Shaft s)
        {
            if (!IsDrawn) return;
            using (var tw = Helper.Doc.StartTransaction())
            {
                var smp = tw.GetObjectWrite<Entity>(this.CircleSMP);
                var dmp = tw.GetObjectWrite<Entity>(this.CircleDMP);
                // Both circles get the same helper color for the shaft.
                smp.Color = this.Helper.GetColor(s);
                dmp.Color = this.Helper.GetColor(s);
                tw.Commit();
            }
        }

        /// <summary>
        /// The id argument is not read. The result holds both circle ids when drawn and is empty
        /// otherwise.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var r = new ElementEntities();
            if (this.IsDrawn)
            {
                r.Entities.Add(this.CircleSMP);
                r.Entities.Add(this.CircleDMP);
            }
            return r;
        }
    }
}
