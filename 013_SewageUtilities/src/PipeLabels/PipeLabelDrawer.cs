using System;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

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
