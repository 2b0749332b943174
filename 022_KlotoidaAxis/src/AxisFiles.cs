using System;
using System.Collections.Generic;
using System.Linq;
using AxisCad;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using FileConverter.Services.Converters;
using FileConverter.Services.DA40;
using FileConverter.Services.Formats;
using Klotoida.Axis;
using Entity = AxisCad.Entity;

namespace Klotoida
{
    /// <summary>
    /// The menu's import, export and print operations, on the file the user chose. DA040 (REB)
    /// and LandXML are read and written with 017's classes (an axis becomes a DA40 axis of line,
    /// arc and clothoid sections, and LandXML goes through 017's DA40 converter); the PDF axis
    /// table is written with iTextSharp.
    /// </summary>
    static class AxisFiles
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        internal static void Run(AxisCommandType operation, string filePath)
        {
            AxisModel axis;
            switch (operation)
            {
                case AxisCommandType.Import:
                    Import(new DA40Import().Import(Doc, filePath));
                    break;
                case AxisCommandType.ImportLandXML:
                    Import(new DA40Converter().LandXMlToDA40(new LandXMLLoader().LoadFromFile(filePath, new IndexManager())));
                    break;
                case AxisCommandType.Export:
                    if ((axis = MyCommands.CurrentAxis()) != null)
                        new DA40Export().Export(ToDA40(axis), filePath);
                    break;
                case AxisCommandType.ExportLandXml:
                    if ((axis = MyCommands.CurrentAxis()) != null)
                    {
                        var structure = new DA40Structure();
                        structure.Axes.Add(ToDA40(axis));
                        var landxml = new DA40Converter().DA40ToLandXML(structure, new IndexManager());
                        landxml.Axes[0].AxisName = axis.Name;
                        new LandXMLExport().SaveToFile(landxml, filePath);
                    }
                    break;
                case AxisCommandType.ExportPrint:
                    if ((axis = MyCommands.CurrentAxis()) != null)
                        AxisTablePdf.Write(axis, filePath);
                    break;
                case AxisCommandType.ImportS40:
                case AxisCommandType.ExportS40:
                case AxisCommandType.ExportXml:
                case AxisCommandType.ExportIdmvu:
                    Doc.Editor.WriteMessage("\nDieses Format ist nicht verfügbar.\n");
                    break;
            }
        }

        // ---- axis → DA40 ----

        /// <summary>
        /// The axis as a DA40 axis. Its rotations are the ones 017's DA40 reader gives (a left turn
        /// is CounterClockwise), so that 017's LandXML conversion puts the centres where they are.
        /// </summary>
        static DA40Axis ToDA40(AxisModel axis)
        {
            var da40 = new DA40Axis { AxisName = axis.Name, AxisIndex = 1, StationStart = axis.StartStation, Length = axis.Length };
            double station = axis.StartStation;
            foreach (var e in axis.Entities)
            {
                DA40Section section;
                switch (e)
                {
                    case CircleEntity c:
                        section = new DA40Curve { Radius = c.circle.Radius, Rotation = c.isClockWise ? Rotation.Clockwise : Rotation.CounterClockwise };
                        break;
                    case ClothoideEntity k:
                        var clothoid = new DA40Clothoide { A = k.clothoide.A, StartRadius = k.inverseDirection ? k.clothoide.R : 0, EndRadius = k.inverseDirection ? 0 : k.clothoide.R };
                        clothoid.Rotation = TurnsLeft(e) ? Rotation.CounterClockwise : Rotation.Clockwise;
                        section = clothoid;
                        break;
                    case EggClothoideEntity g:
                        var egg = new DA40Clothoide { A = g.eggClothoide.A, StartRadius = g.inverseDirection ? g.eggClothoide.R2 : g.eggClothoide.R1, EndRadius = g.inverseDirection ? g.eggClothoide.R1 : g.eggClothoide.R2 };
                        egg.Rotation = TurnsLeft(e) ? Rotation.CounterClockwise : Rotation.Clockwise;
                        section = egg;
                        break;
                    default:
                        section = new DA40Line();
                        break;
                }
                section.Length = AxisModel.LengthOf(e);
                section.StartStation = station;
                section.EndStation = station += section.Length;
                section.StartPoint = Helper.ToPoint3d_Em(AxisModel.StartOf(e));
                section.EndPoint = Helper.ToPoint3d_Em(AxisModel.EndOf(e));
                section.StartDirection = To3d(AxisModel.TangentOf(e, false));
                section.EndDirection = To3d(AxisModel.TangentOf(e, true));
                da40.Sections.Add(section);
            }
            da40.StationEnd = station;
            return da40;
        }

        static Vector3d To3d(Vector2d v) => new Vector3d(v.X, v.Y, 0);

        static bool TurnsLeft(Entity e) => Cross(AxisModel.TangentOf(e, false), AxisModel.TangentOf(e, true)) > 0;

        static double Cross(Vector2d a, Vector2d b) => a.X * b.Y - a.Y * b.X;

        // ---- DA40 → axis ----

        static void Import(DA40Structure structure)
        {
            foreach (var da40 in structure.Axes)
            {
                var entities = new List<Entity>();
                foreach (var section in da40.Sections)
                    entities.Add(FromDA40(section, entities.LastOrDefault()));
                MyCommands.NewAxis(entities);
                var axis = MyCommands.CurrentAxis();
                axis.StartStation = da40.StationStart;
                if (!string.IsNullOrEmpty(da40.AxisName))
                    axis.Name = da40.AxisName;
                axis.Draw();
            }
        }

        /// <summary> The element of a section, which goes on from the element before (null: the first). </summary>
        static Entity FromDA40(DA40Section section, Entity previous)
        {
            Point2d start = Helper.ToPoint2d_Em(section.StartPoint), end = Helper.ToPoint2d_Em(section.EndPoint);
            // the direction the element before ends with (017's LandXML conversion gives arcs
            // another start direction)
            Vector2d startDirection = previous != null ? AxisModel.TangentOf(previous, true) : new Vector2d(section.StartDirection.X, section.StartDirection.Y).GetNormal();
            Vector2d endDirection = new Vector2d(section.EndDirection.X, section.EndDirection.Y).GetNormal();
            // the side of the centres: left of the direction of travel for a left turn, which the
            // end point shows
            bool turnsLeft = Cross(startDirection, end - start) > 0;
            Func<bool, Vector2d, Vector2d> toCentre = (left, direction) => left ? direction.GetPerpendicularVector() : direction.GetPerpendicularVector().Negate();
            switch (section)
            {
                case DA40Curve curve:
                    var arc = new CircularArc2d(start + toCentre(turnsLeft, startDirection) * curve.Radius, curve.Radius);
                    return new CircleEntity(arc) { startPoint = start, endPoint = end, isClockWise = !turnsLeft };
                case DA40Clothoide clothoid:
                    double rs = clothoid.StartRadius, re = clothoid.EndRadius;
                    if (rs == 0 || re == 0)
                    {
                        // from the line onto the circle; run backwards when the line is at its end
                        bool inverse = rs != 0;
                        double r = inverse ? rs : re, length = section.Length, tau = length / (2 * r);
                        Point2d origin = inverse ? end : start, onCircle = inverse ? start : end;
                        // seen from its origin it turns the way the axis turns (run backwards: the
                        // other way); its direction there is the chord's to the circle, turned
                        // back by the chord's angle in the clothoid's own frame
                        double side = turnsLeft != inverse ? 1 : -1;
                        double x = ClothoidCalculationNew.X(length, clothoid.A), y = ClothoidCalculationNew.Y(length, clothoid.A);
                        Vector2d direction = (onCircle - origin).GetNormal().RotateBy(-Math.Atan2(side * y, x));
                        Point2d centre = origin + direction * (x - r * Math.Sin(tau)) + direction.GetPerpendicularVector() * (side * (y + r * Math.Cos(tau)));
                        var line = LineEntity.Run(origin, origin + direction);
                        var circle = new CircleInfo(Helper.ToPoint3d_Em(centre), r);
                        var info = new ClothoideInfo(clothoid.A, r, length, tau, origin, onCircle);
                        return new ClothoideEntity(info, line.line, circle) { inverseDirection = inverse };
                    }
                    else
                    {
                        // egg clothoid: from the bigger radius to the smaller
                        bool inverse = rs < re;
                        var first = new CircleEntity(new CircularArc2d(start + toCentre(turnsLeft, startDirection) * rs, rs)) { isClockWise = !turnsLeft };
                        var second = new CircleEntity(new CircularArc2d(end + toCentre(turnsLeft, endDirection) * re, re)) { isClockWise = !turnsLeft };
                        EggClothoideEntity egg = inverse
                            ? ClothoideOperations.CalculateEggClothoideForImport(second, first, clothoid.A, end, start, turnsLeft)
                            : ClothoideOperations.CalculateEggClothoideForImport(first, second, clothoid.A, start, end, !turnsLeft);
                        egg.inverseDirection = inverse;
                        return egg;
                    }
                default:
                    return LineEntity.Run(start, end);
            }
        }
    }
}
