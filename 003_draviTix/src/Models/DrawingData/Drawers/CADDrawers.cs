using System.Collections.Generic;
using System.Linq;
using _draviTix.CADHelpers;
using _draviTix.Models.Drawing.Drawers;
using _draviTix.Models.NAS;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.Models.NAS.Models.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using SharedUtilities.Geometry.PointCheck;

namespace _draviTix.Models.DrawingData.Drawers
{
    /// <summary> A parcel to be drawn. </summary>
    public class CADParcel
    {
        public NAS_Flurstueck Source { get; set; }
    }

    /// <summary> A building to be drawn. </summary>
    public class CADBuilding
    {
        public NAS_Gebaude Source { get; set; }
    }

    /// <summary>
    /// Draws one outline object (parcel or building): its polyline and hatch on the definition's
    /// layers, and its text on the text definition's layer, with a guide line where needed.
    /// </summary>
    public abstract class CADDrawerOutline
    {
        protected readonly TransactionWrapper tw;
        protected readonly ItemDefinition definition;
        protected readonly ItemDefinition definitionText;
        protected readonly ItemDefinition guide;
        protected readonly NAS_Polyline_Default source;
        protected ObjectId polylineId;

        protected CADDrawerOutline(TransactionWrapper tw, ItemDefinition definition, ItemDefinition definitionText, ItemDefinition guide, NAS_Polyline_Default source)
        {
            this.tw = tw;
            this.definition = definition;
            this.definitionText = definitionText;
            this.guide = guide;
            this.source = source;
        }

        /// <summary> The outline (the NAS id in XData under DrawService.XDataPolylineId too) and its hatch. </summary>
        public void DrawHatch(CreatedEntitiesCollection created)
        {
            var hatch = tw.CreateEntity<Hatch>((string)null);
            var polyline = PolylineDrawer.Create(tw, definition.LayerName, definition.Color, source.Segments);
            polyline.SaveNASId(tw, source);
            polyline.SaveXData(tw, DrawService.XDataPolylineId, source.Id);
            polylineId = polyline.ObjectId;
            created.Add(polyline);

            hatch = HatchHelper.TryCreateHatch(tw, polylineId, definition.HatchColor, hatch);
            if (hatch == null)
                return;
            hatch.Layer = definition.LayerNameHatch;
            hatch.SaveNASId(tw, source);
            hatch.SaveXData(tw, DrawService.XDataHatchId, polyline.Handle.ToString());
            created.AddHatch(definition.Name, hatch);
        }

        /// <summary> The area centre of the outline's vertices (their mean for a degenerate outline). </summary>
        protected Point3d GetCenter(Polyline polyline)
        {
            var points = polyline.GetPoints();
            double area = 0, x = 0, y = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                double cross = a.X * b.Y - b.X * a.Y;
                area += cross;
                x += (a.X + b.X) * cross;
                y += (a.Y + b.Y) * cross;
            }
            if (System.Math.Abs(area) < 1e-9)
                return new Point3d(points.Average(p => p.X), points.Average(p => p.Y), 0);
            return new Point3d(x / (3 * area), y / (3 * area), 0);
        }

        protected MText CreateText(string contents, Point3d location, CreatedEntitiesCollection created)
        {
            var text = tw.CreateEntity<MText>(definitionText.LayerName);
            text.Contents = contents;
            text.Location = location;
            text.TextHeight = 1.5;
            text.Color = Autodesk.AutoCAD.Colors.Color.FromColor(definitionText.Color);
            text.SaveXData(tw, DrawService.XDataTextId, source.Id);
            created.Add(text);
            return text;
        }
    }

    public class CADDrawerParcel : CADDrawerOutline
    {
        private readonly CADParcel parcel;

        public CADDrawerParcel(TransactionWrapper tw, ItemDefinition definition, ItemDefinition definitionText, ItemDefinition guide, CADParcel parcel)
            : base(tw, definition, definitionText, guide, parcel.Source)
        {
            this.parcel = parcel;
        }

        /// <summary> A precision block at each vertex of the outline (drawn by DrawHatch). </summary>
        public void DrawPrecisionBlock(PrecisionBlockDrawer drawer, CreatedEntitiesCollection created)
        {
            var polyline = tw.GetObjectRead<Polyline>(polylineId);
            foreach (var point in polyline.GetPoints())
                drawer.DrawBlock(new Point3d(point.X, point.Y, 0), null, definition.LayerName, source, created);
        }

        /// <summary>
        /// The parcel number at the outline's centre; when the centre lies outside the parcel, a
        /// guide line leads from the number to the closest point of the outline.
        /// </summary>
        public void DrawText(CreatedEntitiesCollection created, PointLocationCheck check, bool debug)
        {
            if (string.IsNullOrEmpty(parcel.Source.Number))
                return;
            var polyline = tw.GetObjectRead<Polyline>(polylineId);
            var center = GetCenter(polyline);
            var text = CreateText(parcel.Source.Number, center, created);
            text.SaveXData(tw, DrawService.XDataTextType, DrawService.XDataTextType_Number);

            var result = check.CheckIsInside(polyline, center);
            if (result.IsInside)
                return;
            var line = tw.CreateEntity<Polyline>(guide.LayerName);
            line.AddPoints(result.TestPoint.To2d(), result.ClosestPoint.To2d());
            line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(guide.Color);
            line.SaveXData(tw, DrawService.XDataLineGuideId, source.Id);
            created.Add(line);
        }
    }

    public class CADDrawerBuilding : CADDrawerOutline
    {
        private readonly CADBuilding building;

        public CADDrawerBuilding(TransactionWrapper tw, ItemDefinition definition, ItemDefinition definitionText, ItemDefinition guide, CADBuilding building)
            : base(tw, definition, definitionText, guide, building.Source)
        {
            this.building = building;
        }

        /// <summary> The building's name (else its function code) at its centre, along its closest edge. </summary>
        public void DrawText(CreatedEntitiesCollection created, bool debug)
        {
            string contents = building.Source.Name ?? building.Source.Gebaeudefunktion;
            if (string.IsNullOrEmpty(contents))
                return;
            var polyline = tw.GetObjectRead<Polyline>(polylineId);
            var text = CreateText(contents, GetCenter(polyline), created);
            DrawService.AlignText(polyline, text);
        }
    }
}
