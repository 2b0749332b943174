/*
 * Lays out and draws the damage labels of one station, either as images through a CAD image
 * wrapper or as MText with leader lines. AlignStationTexts comes first: it keeps only damages
 * flagged IsDrawn and places them in an unrotated frame beside the station, radius plus TextOffset
 * out along X. It also stores in AngleDeg the rotation that turns that frame towards the pipe
 * direction. DrawText then creates the entities in the transaction at the unrotated positions.
 * Last, it moves or rotates all of them by AngleDeg around the station.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers.CadImages;
using CadPlugin.Inventories.Drawers.DamageDescriptionAlignments;
using MyUtilities.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.Inventories.DataDrawers.Drawers.DamageTextAlignments.StationDamageDrawerManagerTypes
{
    class DamageImageDrawer : StationDamagesDrawer
    {
        private readonly CadImageDrawerWrapper imageDrawWrapper;

        /// <summary>
        /// DrawText reads this to decide whether the images turn with the pipe or are only carried
        /// around the station and stay horizontal.
        /// </summary>
        protected readonly ImageAlignment imageAlignment;

        public DamageImageDrawer(CadImageDrawerWrapper cadWrapper, ImageAlignment alignment = ImageAlignment.PerpendicularToPipe)
        {
            imageDrawWrapper = cadWrapper;
            imageAlignment = alignment;
        }

        /// <summary>
        /// Each clock hour is 30 degrees, negated so that later hours turn clockwise; clock 3 gives
        /// -90 degrees, that is -π/2.
        /// </summary>
        private static double ClockPositionToAngleRad(int clock)
        {

            double clockAngleDeg = -clock * 30;
            return clockAngleDeg * Math.PI / 180.0;
        }

        public override StationDamageDescriptionAligned
            AlignStationTexts(
                double stationDistance, 
                double radius,             
                PositionVector position,             
                IEnumerable<SingleDamage> damages)
        {

            // Layout works on this filtered list only, so damages not drawn leave no gap in the
            // row.
            var usedDamages = damages.Where(x => x.IsDrawn).ToList();
            
            StationDamageDescriptionAligned ret = new StationDamageDescriptionAligned(position, stationDistance);

            int count = usedDamages.Count;

            var yAxisCurrPos = Vector3d.YAxis;
            var xAxisCurrPos = Vector3d.XAxis;

            double heightOfAllTexts = count * (TextHeight + TextPadding) - TextPadding;
            double yStep = (TextHeight + TextPadding);

            // The merge point lies TextOffset beyond the pipe wall on local X; a radius of 0.5 and
            // TextOffset 1 put it 1.5 to the right of the station.
            double xOffset = TextOffset + radius;
            ret.PositionTextMerge = CADGraphicsConverter.ToCADPoint(
                position.Position.Add(CADGraphicsConverter.FromCADVector(xAxisCurrPos).Multiply(xOffset)));

     
            // The first image starts half a text height below the merge point.
            var yCurr = CADGraphicsConverter.ToCADPoint(CADGraphicsConverter.FromCADPoint(ret.PositionTextMerge).Add(
                CADGraphicsConverter.FromCADVector(yAxisCurrPos).Negate().Multiply(TextHeight / 2)));

            foreach(var single in usedDamages)
            {
                var text = new SingleDescriptionPosition();
                text.Text = single.GetDisplayText();
                text.DamageClass = single.DamageClass;

                text.RotationRad = 0;
                var toPosition = yCurr;
                text.Position = new Point3d(toPosition.X, toPosition.Y, position.Position.Z);

                ret.Texts.Add(text);
                // The step goes along X, not Y, so the images form a horizontal row; with
                // TextHeight 2 and TextPadding 0.5 they are 2.5 apart.
                yCurr = yCurr.Add(xAxisCurrPos.MultiplyBy(yStep));
                
            }

            var offsetAngle = Vector3d.YAxis;
            var rotateToVector = new Vector3d(position.Direction.X, position.Direction.Y, 0);

            // GetAngleTo is unsigned (0 to π), so the sign is set by hand: directions with
            // positive X need a clockwise turn. Direction (1,0) gives π/2, negated to -90°, which
            // turns +Y onto +X.
            var angleRad = offsetAngle.GetAngleTo(rotateToVector);
            
            if (position.Direction.X > 0)
            {
                angleRad *= -1;
            }


            // For a downward direction the half turn makes local Y point against the pipe, so
            // local Y never points down. For (1,-1), 3π/4 is negated and raised by π to 45°, which
            // turns +Y to (-0.71, 0.71).
            if (position.Direction.Y < 0)
            {
                angleRad += Math.PI;
            }

            ret.AngleDeg = angleRad * 180 / Math.PI;
            return ret;
        }

        
        public override IEnumerable<Entity> DrawText(TransactionData data, StationDamageDescriptionAligned station,  bool draw3d)
        {

            var ret = new List<Entity>();

            var heightAdjuster = new AdjustHeight(draw3d);

            var stationPoint = station.Position.Position;
            stationPoint = heightAdjuster.GetPoint(stationPoint);

            // A station whose damages were all filtered out draws nothing, not even the station
            // marker.
            if (station.Texts.Count == 0)
            {
                return ret;
            }

            // ret goes to the wrapper and to DrawDamageStationAndClass, so whatever they add to it
            // is moved by the transform at the end.
            imageDrawWrapper.DrawDamages(data, ret, station, TextHeight, TextHeight);
            
            // Max throws on an empty Texts list, so stations without drawn damages return above.
            DrawDamageStationAndClass(data, station,heightAdjuster, ret,  CADGraphicsConverter.ToCADPoint(stationPoint), 
                station.Texts.Max(x => x.DamageClass));

           

            //here we transform the data from our origin to place it in Cad
            
            var transform = new Matrix3d();

            double stationAngleRotation = station.AngleDeg * Math.PI/180;


            // Only the two alignments handled below assign transform.
            switch (imageAlignment)
            {
                case ImageAlignment.Horizontal:

                    var offset = stationPoint.GetVectorTo(CADGraphicsConverter.FromCADPoint(station.PositionTextMerge));
                    var empty = offset.GetAsPoint();
                    //here we find the displacement between the station and the point on the circle we want to rotate
                    //by the station angle
                    var rotated = CADGraphicsConverter.ToCADVector(offset).RotateBy(
                        stationAngleRotation,
                        Vector3d.ZAxis);

                    // rotatedVector is the rotated offset minus the offset: the shift that carries
                    // the merge point along the circle around the station. Offset (5,0) at 90°
                    // gives rotated (0,5) and a shift of (-5,5), so the images move but are not
                    // turned.
                    var rotatedVector = empty.GetVectorTo(
                        CADGraphicsConverter.FromCADVector(rotated).GetAsPoint());
                    //rotating the data along the circle
                    
                    transform = Matrix3d.Displacement(CADGraphicsConverter.ToCADVector(rotatedVector));
                    break;

                case ImageAlignment.PerpendicularToPipe:

                    // Rotating about the Z axis through the station turns the whole group, images
                    // included. The Z of the station point has no effect on the XY result.
                    transform = Matrix3d.Rotation(
                        stationAngleRotation, Vector3d.ZAxis, CADGraphicsConverter.ToCADPoint(station.Position.Position));

                   

                    break;
            }

            // The transform is applied only now, after every entity exists, so all of them share
            // one frame change.
            foreach (var entity in ret)
            {
                entity.TransformBy(transform);
            }

            return ret;
            
        }
    }

    /// <summary>
    /// Draws damages as a vertical stack of MText labels beside the station, each joined by a
    /// leader to a shared merge point.
    /// </summary>
    class DamageTextDrawer : StationDamagesDrawer
    {
        public override StationDamageDescriptionAligned AlignStationTexts(double stationDistance, double radius,
            PositionVector position, IEnumerable<SingleDamage> damages)
        {
           
            var usedDamages = damages.Where(x => x.IsDrawn).ToList();
            
            StationDamageDescriptionAligned ret = new StationDamageDescriptionAligned(position, stationDistance);

            int count = usedDamages.Count;

            var yAxisCurrPos = Vector3d.YAxis;
            var xAxisCurrPos = Vector3d.XAxis;

            // Rows are centred on the merge point. With TextHeight 2, TextPadding 1 and three
            // damages, the stack is 8 high, so yCurrPos starts at 4 and the rows sit at 4, 1 and
            // -2.
            double heightOfAllTexts = (TextHeight + TextPadding) * count - TextPadding;
            double yStep = (TextHeight + TextPadding);
            double yDeltaTop = heightOfAllTexts / 2;

            double yCurrPos = yDeltaTop;
            
            double xOffset = TextOffset + radius;
            
            // Same merge point as the image drawer, but with no half-height shift.
            var yCurr = CADGraphicsConverter.ToCADPoint(
                position.Position.Add(CADGraphicsConverter.FromCADVector(xAxisCurrPos).Multiply(TextOffset + radius)));
            ret.PositionTextMerge = yCurr;
            
            foreach(var single in usedDamages)
            {
                var text = new SingleDescriptionPosition();
                text.Text = single.GetDisplayText();
                text.DamageClass = single.DamageClass;

                // Each label sits TextDistance to the right of the merge point, at its row offset
                // on local Y.
                var toPosition = yCurr.Add(yAxisCurrPos * yCurrPos).Add(xAxisCurrPos * TextDistance);
                
                text.Position = new Point3d(toPosition.X, toPosition.Y, position.Position.Z);

                // Half a text height below the row offset; for the rows 4, 1 and -2 this gives 3,
                // 0 and -3, where DrawText ends each leader.
                text.MiddleTextDistance = yCurrPos - TextHeight / 2;

                ret.Texts.Add(text);
                yCurrPos -= yStep;
            }

            var rotateToVector = new Vector3d(position.Direction.X, position.Direction.Y, 0);

            // Same angle rule as in DamageImageDrawer: local Y follows the pipe direction but is
            // flipped when that would point down.
            var angleRad = yAxisCurrPos.GetAngleTo(rotateToVector);
            
            if (position.Direction.X > 0)
            {
                angleRad *= -1;
            }

            if (position.Direction.Y < 0)
            {
                angleRad += Math.PI;
            }

            ret.AngleDeg = angleRad * 180 / Math.PI;
            
            return ret;

        }

        public override IEnumerable<Entity> DrawText(TransactionData data, StationDamageDescriptionAligned station, bool draw3d)
        {
            
            var entities = new List<Entity>();

            // Returning early also avoids Max on an empty Texts list below.
            if (station.Texts.Count == 0)
            {
               return entities;
            }


            var heightAdjuster = new AdjustHeight(draw3d);

            var transactionEntities = new List<Entity>();

            var centerPoint = CADGraphicsConverter.ToCADPoint(station.Position.Position);

            var textPoint = station.PositionTextMerge;
            

            // Connects the station centre to the merge point, both passed through the height
            // adjuster for 2D or 3D output.
            var line = new Line(heightAdjuster.GetPoint(centerPoint), heightAdjuster.GetPoint(textPoint));
            data.Btr.AppendEntity(line);
            data.Tr.AddNewlyCreatedDBObject(line, true);
            transactionEntities.Add(line);

            // The highest class among the drawn labels is what the station marker shows.
            DamageClass max = station.Texts.Max(d => d.DamageClass);
            foreach (var text in station.Texts)
            {
                // Each leader runs from the merge point along Y to the label's middle, then
                // TextPadding along X.
                var polyline = data.CreateEntity<Polyline>();
                transactionEntities.Add(polyline);

                polyline.AddPoints(textPoint.GetAs2d());

                var middleLinePoint = textPoint.Add(new Vector3d(0, 1, 0) * text.MiddleTextDistance);
                
                polyline.AddPoints(middleLinePoint.GetAs2d());

                middleLinePoint = middleLinePoint.Add(
                    new Vector3d(1, 0, 0) * StationDamagesDrawer.TextPadding);

                polyline.AddPoints(middleLinePoint.GetAs2d());

                // Polyline vertices are 2D, so the leader's height comes only from Elevation.
                polyline.Elevation = heightAdjuster.GetPoint(textPoint).Z;


                var label = new MText();
                data.Btr.AppendEntity(label);
                data.Tr.AddNewlyCreatedDBObject(label, true);
                transactionEntities.Add(label);
                

                var color = text.TextColor;

                label.Color = color;
                label.Contents = text.Text;
                label.TextHeight = TextHeight;
                label.Location = heightAdjuster.GetPoint(text.Position);
            }
            
            
            // The marker is drawn in the unrotated frame too and is rotated with the rest below.
            DrawDamageStationAndClass(data, station, heightAdjuster, transactionEntities, centerPoint, max);
            //here we transform the data from our origin to place it in Cad

            var rotationMatrix = Matrix3d.Rotation(
                station.AngleDeg * Math.PI / 180, Vector3d.ZAxis, CADGraphicsConverter.ToCADPoint(station.Position.Position));
            
            // Everything turns about the station by AngleDeg, which brings local Y onto the pipe
            // direction, as in the PerpendicularToPipe image mode.
            foreach (var entity in transactionEntities)
            {
                entity.TransformBy(rotationMatrix);
            }

            foreach (var entity in transactionEntities)
            {
                entities.Add(entity);
            }

            return entities;
        }
    }
}
