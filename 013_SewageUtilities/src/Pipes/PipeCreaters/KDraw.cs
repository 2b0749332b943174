/*
 * Draws a sewage pipe and its label through a TransactionWrapper, and builds a final 3D polyline
 * from given points. DrawPipe first ensures layers and linetypes exist. It then attaches a
 * KDrawResult observer so the entities created afterwards are recorded. Next it optionally draws
 * the pipe geometry through createPipe and a label chosen by the pressure system, and finally
 * detaches the observer. createPipe outlines the pipe either as three parallel lines or as three
 * wide 2D polylines. DrawFinal records its single polyline id by hand instead of through an
 * observer.
 */
using SewageUtilities.PipeLabels;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using CadPlugin.Common;
using SewageUtilities.Helpers;
using System.Collections.Generic;
using MyLog;
using SewageUtilities.Pipes.PipeCreate;
using Exception = System.Exception;

namespace SewageUtilities.Pipes.PipeCreaters
{
    public class KDraw
    {
        public KDrawResult DrawPipe(TransactionWrapper tw, KDrawOptions options, KDrawDataSinglePipe data)
        {
            // Layers and linetypes must exist before entities are placed on them and before
            // createPipe indexes the linetype table by name.
            KDrawLayerManager.InitializeLayers(tw.Tr, tw.LayerTable);
            KDrawLinetypeManager.LoadLinetypes(tw.Tr, tw.LinetypeTable);

            var drawResult = new KDrawResult();
            // The observer is attached before any drawing, so the pipe and label entities land in
            // CreatedObjects; it is removed just before returning.
            tw.AddObserver(drawResult);

            if (options.DrawPipe)
                createPipe(tw, options, data);
            var labelVector = data.StartPipe.To2d().GetVectorTo(data.EndPipe.To2d());

            var vector3D = data.StartPipe.GetVectorTo(data.EndPipe);

            double labelAngle = labelVector.GetAngleTo(Vector2d.XAxis);
            if (labelVector.Y < 0)
            {
                labelAngle = Math.PI * 2 - labelAngle;
            }

            // Get possible shaft positions. In shaft, or pipe end.
            var startPoint = data.StartShaft ?? data.StartPipe;
            var endPoint = data.EndShaft ?? data.EndPipe;
            // The length is measured between the 2D forms of the shaft points where given,
            // otherwise between the pipe ends. For example, (0,0) and (3,4) give 5.
            var calculatedPipeLength = (startPoint.GetAs2d()).GetDistanceTo(endPoint.GetAs2d());

            if (options.DrawLabels)
            {
                // Only the two listed pressure systems produce a label; any other value draws
                // none.
                switch (options.PipeSystem)
                {
                    case PipePressureSystem.Freispiegelleitung:
                        // The label endpoints are the pipe ends, while Length2d may come from
                        // shaft positions, so the labelled length can differ from the pipe's own
                        // span.
                        var pipeData = new PipeData()
                        {
                            Diameter = options.PipeDiameter,
                            Layer = KDrawLayerManager.pipeTextLayerName,
                            Material = options.PipeMaterial,
                            StartPoint = data.StartPipe,
                            EndPoint = data.EndPipe,
                            Length2d = calculatedPipeLength,
                        };

                        PipeLabelDrawer.DrawLabel(tw, pipeData);
                        break;

                    case PipePressureSystem.Druckleitung:
                        // Pressure pipes carry the same data as gravity pipes, plus PipePressure
                        // for their label.
                        var pipeDataPressure = new PipeDataPressure()
                        {
                            Diameter = options.PipeDiameter,
                            Layer = KDrawLayerManager.pipeTextLayerName,
                            Material = options.PipeMaterial,
                            StartPoint = data.StartPipe,
                            EndPoint = data.EndPipe,
                            PipePressure = options.PipePressure,
                            Length2d = calculatedPipeLength,
                        };

                        PipeLabelDrawer.DrawLabel(tw, pipeDataPressure);
                        break;
                }
            }

            tw.RemoveObserver(drawResult);
            return drawResult;
        }

        public KDrawResult DrawFinal(TransactionWrapper tw, KDrawDataFinal data)
        {
            // The polyline goes on the 3D pipe layer and passes through all the given points in
            // order.
            var final3dPolylineRef = tw.CreateEntity<Polyline3d>(KDrawLayerManager.pipe3dPolyLayerName);
            final3dPolylineRef.AddPoints(data.Points.ToArray());
            MyTraceSource.Information($"Created 3d poly for pipe.");

            var drawResult = new KDrawResult();
            // No observer is attached here, so the id is added directly.
            drawResult.CreatedObjects.Add(final3dPolylineRef.Id);
            return drawResult;
        }









        /// <summary>
        /// The linetype comes from the water type, and the colour is applied only to the centre
        /// polyline. DrawPipe never passes useGraphic, so the line branch runs only for diameters
        /// below 0.001.
        /// </summary>
        static void createPipe(TransactionWrapper tw, KDrawOptions options, KDrawDataSinglePipe data, bool useGraphic = true)
        {
            var lineType = KDrawLinetypeManager.GetLineTypeforPipe(options.PipeType);
            var pipeColor = SewageColorsDefinitions.GetEntwaesserungsartColor(options.PipeType);
            // Indexing a symbol table throws when the name is missing, which is why DrawPipe loads
            // the linetypes first.
            var lineTypeId = tw.LinetypeTable[lineType];

            var spTemp = data.StartPipe.GetAsVector();
            var epTemp = data.EndPipe.GetAsVector();

            var pipeAxis = epTemp - spTemp;
            pipeAxis = new Vector3d(pipeAxis.X, pipeAxis.Y, 0);
            Vector3d normal = pipeAxis.GetNormal();

            Point3d sp = new Point3d(spTemp.X, spTemp.Y, spTemp.Z);
            Point3d ep = new Point3d(epTemp.X, epTemp.Y, epTemp.Z);

            // For the case when drawing without a graphic, we will only add a regular line and not the linTypeDash polyline
            if (options.PipeDiameter < 0.001 || !useGraphic)
            {
                // For a tiny diameter the pipe becomes a centre line plus two copies shifted
                // sideways by half the diameter, all with the water type's linetype. For example,
                // a diameter of 0.0008 gives shifts of 0.0004.
                var lineRef = tw.CreateEntity<Line>(KDrawLayerManager.PipeLayerName);
                lineRef.StartPoint = sp;
                lineRef.EndPoint = ep;
                lineRef.LinetypeId = lineTypeId;

                // The sideways direction is the pipe direction turned 90° about Z and scaled to
                // half the diameter. It is then turned 180° for the right copy, so the two copies
                // sit symmetrically about the centre line.
                var pipeUpVector = (lineRef.EndPoint.GetAsVector() - lineRef.StartPoint.GetAsVector()).GetNormal().RotateBy(Math.PI / 2, Vector3d.ZAxis);
                pipeUpVector *= options.PipeDiameter / 2;
                Matrix3d matrixLeft = Matrix3d.Displacement(pipeUpVector);
                var lineRefLeft = tw.CreateEntity<Line>(KDrawLayerManager.PipeLayerName);
                lineRefLeft.StartPoint = lineRef.StartPoint;
                lineRefLeft.EndPoint = lineRef.EndPoint;
                lineRefLeft.LinetypeId = lineTypeId;
                lineRefLeft.TransformBy(matrixLeft);

                pipeUpVector = pipeUpVector.RotateBy(Math.PI, Vector3d.ZAxis);
                Matrix3d matrixRight = Matrix3d.Displacement(pipeUpVector);
                var lineRefRight = tw.CreateEntity<Line>(KDrawLayerManager.PipeLayerName);
                lineRefRight.StartPoint = lineRef.StartPoint;
                lineRefRight.EndPoint = lineRef.EndPoint;
                lineRefRight.LinetypeId = lineTypeId;
                lineRefRight.TransformBy(matrixRight);

                return;
            }

            // The diameter splits 1:4:1 into side, centre and side bands. A 0.3 diameter gives
            // sideWidth 0.05 and centerWidth 0.2, which add up to 0.3.
            double sideWidth = options.PipeDiameter / 6;
            double centerWidth = sideWidth * 4;


            var plCenter = tw.CreateEntity<Polyline>(KDrawLayerManager.pipeColoredLayerName);
            List<Point2d> points2d = new List<Point2d>();
            points2d.Add(sp.To2d());
            // The centre path runs through the start point, each LHP point in order, and the end
            // point, all as 2D points with a constant width of centerWidth.
            points2d.AddRange(data.LHPPoints.Select((x) => x.To2d()));
            points2d.Add(ep.To2d());
            plCenter.AddPoints(points2d.Select((x) => new PolylineVertex<Point2d>(x, centerWidth, centerWidth)));

            plCenter.LinetypeId = lineTypeId;
            plCenter.Color = pipeColor;

            // Calculate points on the left and right
            IList<Point2d> leftPoints = CADCommonHelper.CreateOffsetPoints(points2d, -(centerWidth + sideWidth) / 2);
            var plLeft = tw.CreateEntity<Polyline>(KDrawLayerManager.pipeColoredLayerName);
            plLeft.AddPoints(leftPoints.Select((x) => new PolylineVertex<Point2d>(x, sideWidth, sideWidth)));
            // The side polylines share the linetype but get no explicit colour, unlike the centre
            // polyline.
            plLeft.LinetypeId = lineTypeId;

            IList<Point2d> rightPoints = CADCommonHelper.CreateOffsetPoints(points2d, (centerWidth + sideWidth) / 2);
            var plRight = tw.CreateEntity<Polyline>(KDrawLayerManager.pipeColoredLayerName);
            plRight.AddPoints(rightPoints.Select((x) => new PolylineVertex<Point2d>(x, sideWidth, sideWidth)));
            plRight.LinetypeId = lineTypeId;
        }


    }
}
