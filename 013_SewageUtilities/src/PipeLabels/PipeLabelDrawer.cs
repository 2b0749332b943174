using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using SewageUtilities.PipeLabels.LabelPositions;

namespace SewageUtilities.PipeLabels
{
    /// <summary> What a pipe label shows: diameter (m), material and plan length, on its layer. </summary>
    public class PipeData
    {
        public double Diameter { get; set; }
        public string Layer { get; set; }
        public string Material { get; set; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length2d { get; set; }
        public double Length3d { get; set; }
        /// <summary> Where the label stands along the pipe (a line or an arc segment). </summary>
        public ILabelPosition LabelPosition { get; set; }
        public LabelTextScale Scale { get; set; } = LabelTextScaleConverter.DefaultScale;
    }

    /// <summary> A connection pipe's label data (drawn as a pipe's). </summary>
    public class PipeDataConnection : PipeData
    {
    }

    /// <summary> A pressure pipe's label adds its pressure (bar). </summary>
    public class PipeDataPressure : PipeData
    {
        public double PipePressure { get; set; }
    }

    /// <summary>
    /// One text along the pipe, above its middle: "DN 300 B L=12.35m" (a gravity pipe also shows
    /// its slope in per mille, a pressure pipe its pressure).
    /// </summary>
    public static class PipeLabelDrawer
    {
        /// <summary> The drawing objects of one segment's label: its texts and its flow arrow. </summary>
        public class LabelObjects
        {
            public List<ObjectId> Texts { get; } = new List<ObjectId>();
            public ObjectId Arrow { get; set; }

            public LabelObjects()
            {
            }

            public LabelObjects(IEnumerable<ObjectId> texts, ObjectId arrow)
            {
                Texts.AddRange(texts);
                Arrow = arrow;
            }

            public void DeleteAll(TransactionWrapper tw)
            {
                foreach (ObjectId id in Texts.Concat(new[] { Arrow }).Where(x => !x.IsNull && !x.IsErased))
                    tw.GetObjectWrite<Entity>(id).Erase();
                Texts.Clear();
                Arrow = ObjectId.Null;
            }
        }

        /// <summary>
        /// Draws or moves a segment's label at its LabelPosition in the text size of its Scale: the
        /// text "DN 300 B L=12.35m I=5.0‰" (slope in per mille) above the pipe, and below it an arrow pointing
        /// downhill. Entities already in ids are reused, so their ids stay.
        /// </summary>
        public static void UpdateLabels(TransactionWrapper tw, PipeData data, LabelObjects ids)
        {
            var ic = CultureInfo.InvariantCulture;
            double dz = data.EndPoint.Z - data.StartPoint.Z;
            // The slope is the segment's own (Length2d may include the shafts' halves).
            double run = data.StartPoint.GetAs2d().GetDistanceTo(data.EndPoint.GetAs2d());
            double slope = run > 0 ? -dz / run * 1000 : 0;
            string text = string.Format(ic, "DN {0:0} {1} L={2:0.00}m I={3:0.0}‰", data.Diameter * 1000, data.Material, data.Length2d, slope);

            Vector3d along = data.LabelPosition.Direction;
            double angle = Math.Atan2(along.Y, along.X);
            // Text reads from left to right.
            if (Math.Cos(angle) < 0)
                angle += Math.PI;
            var textAlong = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
            var up = new Vector3d(-Math.Sin(angle), Math.Cos(angle), 0);
            double height = data.Scale.GetTextSize();
            Point3d middle = data.LabelPosition.Middle;

            DBText txt = ids.Texts.Count > 0 && !ids.Texts[0].IsErased
                ? tw.GetObjectWrite<DBText>(ids.Texts[0])
                : tw.CreateEntity<DBText>(data.Layer);
            if (ids.Texts.Count == 0)
                ids.Texts.Add(txt.ObjectId);
            ids.Texts[0] = txt.ObjectId;
            txt.TextString = text;
            txt.Height = height;
            txt.Rotation = 0;
            txt.Position = Point3d.Origin;
            double width = txt.GeometricExtents.MaxPoint.X - txt.GeometricExtents.MinPoint.X;
            txt.Position = middle + up * (data.Diameter / 2 + height / 2) - textAlong * (width / 2);
            txt.Rotation = angle;

            // The arrow runs downhill, half a text width long, under the pipe.
            Vector3d flow = dz > 0 ? -along : along;
            Point3d tail = middle - up * (data.Diameter / 2 + height) - flow * (width / 4);
            Point3d head = tail + flow * (width / 2);
            Polyline arrow = !ids.Arrow.IsNull && !ids.Arrow.IsErased
                ? tw.GetObjectWrite<Polyline>(ids.Arrow)
                : tw.CreateEntity<Polyline>(data.Layer);
            ids.Arrow = arrow.ObjectId;
            while (arrow.NumberOfVertices > 0)
                arrow.RemoveVertexAt(arrow.NumberOfVertices - 1);
            Point3d barb = head - flow * (height / 2) + (flow.CrossProduct(Vector3d.ZAxis)) * (height / 4);
            arrow.AddVertexAt(0, new Point2d(tail.X, tail.Y), 0, 0, 0);
            arrow.AddVertexAt(1, new Point2d(head.X, head.Y), 0, 0, 0);
            arrow.AddVertexAt(2, new Point2d(barb.X, barb.Y), 0, 0, 0);
            arrow.Elevation = middle.Z;
        }

        public static DBText DrawLabel(TransactionWrapper tw, PipeData data)
        {
            var ic = CultureInfo.InvariantCulture;
            double dz = data.EndPoint.Z - data.StartPoint.Z;
            double slope = data.Length2d > 0 ? -dz / data.Length2d * 1000 : 0;
            return Draw(tw, data, string.Format(ic, "DN {0:0} {1} L={2:0.00}m I={3:0.0}‰", data.Diameter * 1000, data.Material, data.Length2d, slope));
        }

        public static DBText DrawLabel(TransactionWrapper tw, PipeDataPressure data)
            => Draw(tw, data, string.Format(CultureInfo.InvariantCulture, "DN {0:0} {1} L={2:0.00}m {3:0.#} bar",
                data.Diameter * 1000, data.Material, data.Length2d, data.PipePressure));

        static DBText Draw(TransactionWrapper tw, PipeData data, string text)
        {
            var dir = data.StartPoint.GetAs2d().GetVectorTo(data.EndPoint.GetAs2d());
            double angle = Math.Atan2(dir.Y, dir.X);
            // Text reads from left to right.
            if (Math.Cos(angle) < 0)
                angle += Math.PI;
            var up = new Vector3d(-Math.Sin(angle), Math.Cos(angle), 0);
            double height = LabelTextScaleConverter.DefaultScale.GetTextSize() / 2;
            var middle = data.StartPoint + (data.EndPoint - data.StartPoint) / 2;
            var txt = tw.CreateEntity<DBText>(data.Layer);
            txt.TextString = text;
            txt.Height = height;
            // Measured unturned, then centred on the pipe's middle and turned along it.
            var width = txt.GeometricExtents.MaxPoint.X - txt.GeometricExtents.MinPoint.X;
            var along = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
            txt.Position = middle + up * (data.Diameter / 2 + height / 2) - along * (width / 2);
            txt.Rotation = angle;
            return txt;
        }
    }
}
