/*
 * Draws a trailer as a chassis with its attach point and wheels, and passes ID reporting, deletion
 * and disposal straight to the Trailer base.
 */
using MyUtilities.Helpers;
using MyUtilities.Geometry;
using CadPlugin.Common;
using System.Collections.Generic;

using loc = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Models.Drawing.VehicleDrawers.Trailers
{
	public class RectangleTrailer : Trailer
	{
		/// <summary>
		/// drawRearAttachPoint is passed to the base and defaults to false.
		/// </summary>
		public RectangleTrailer(Vehicle vehicle, bool drawRearAttachPoint = false) : base(vehicle, drawRearAttachPoint)
        {
        }

        public override void Draw(TransactionWrapper tw)
        {
			// InitializeChasis runs on every call. The chassis is then aligned to the vehicle's
			// current position through chasisId, after the attach point is drawn or updated and
			// before the wheels are drawn.
			InitializeChasis(tw);

            drawOrUpdateAttach(tw);
            AlignToNewPosition(tw, chasisId);
            DrawWheels(tw);
        }

        public override IEnumerable<ObjectId> GetObjectIds()
		{
			return base.GetObjectIds();
		}

		public override void Delete(Document document)
		{
			base.Delete(document);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
