/*
 * Draws a pipe's filtered damage data as AutoCAD entities inside the current transaction, for
 * drawers that derive from this class and supply CreatePipeLineWithSettings. The protected
 * DrawPipeDamages entry point first scans the filtered damages for the highest damage class. It
 * then draws, in this order, a whole-pipe curve coloured by that class, the line damages, the
 * point damages, and each station's damage text. Every entity is passed to CreatedEntities and put
 * on a layer that LayerManager returns for the pipe's Abwasser value. CreateFromPoints turns a
 * point list into a Line or a Polyline3d appended to Tr.Btr through Tr.Tr.
 */
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers
{
    internal abstract class PipeDrawerNonVisual : PipeDrawer
    {
        protected abstract IEnumerable<Entity> CreatePipeLineWithSettings(Pipe pipe, string linetype, Color c, string layerName = null);

        /// <summary>
        /// Pipes drawn by these drawers always get a label, whatever the subclass.
        /// </summary>
        public override bool DrawPipeLabel { get => true; }

        public PipeDrawerNonVisual(TransactionData data, Inventories.Drawers.Colors.SewageObjectColorManager pipeColor, Linetypes.PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, InventoryManager.CreatedCADEntities createdEntities, bool drawIn3d) :
            base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {

        }

        protected void DrawPipeDamages(Pipe pipe, FilteredDrawingData filteredData)
        {
            // With no stations nothing is drawn, not even the highest-damage pipe curve.
            if (filteredData.Stations.Count == 0) return;

            // Starts at ClassNotSet and keeps the larger class by the enum's order, so if the
            // stations hold no damages, ClassNotSet is passed on to the drawing steps below.
            DamageClass highest = DamageClass.ClassNotSet;
            if (filteredData.Stations.Count > 0)
            {
                foreach (FilteredStation fs in filteredData.Stations)
                {
                    if (fs.Damages.Count == 0)
                        continue;

                    foreach (SingleDamage sd in fs.Damages)
                        if (highest < sd.DamageClass)
                            highest = sd.DamageClass;
                }
            }

            this.DrawHighestPipeDamagePipe(pipe, highest);
            // Line damages (second call) are appended before point damages (third call); each
            // damage passes the kind filter in exactly one of the two calls.
            this.DrawPipeDamages(pipe, highest, filteredData, false, true);
            this.DrawPipeDamages(pipe, highest, filteredData, true, false);
            this.DrawPipeStationText(pipe, highest, filteredData);
        }

        /// <summary>
        /// Draws the damages of one kind per call, chosen by the two flags, for every station that
        /// lies on the pipe.
        /// </summary>
        private void DrawPipeDamages(Pipe pipe, DamageClass highest, FilteredDrawingData filteredData, bool drawPointDamage, bool drawLineDamage)
        {
            StatusDataLayers sdLayers = LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);
            foreach (FilteredStation filteredStation in filteredData.Stations)
            {
                DamageStation station = filteredStation.Station;
                double stationDistance = station.Distance;

                // A station outside the pipe has nothing to draw on.
                if (!pipe.GetPositionAtDistance(stationDistance).HasValue)
                    continue;
                foreach (SingleDamage sd in filteredStation.Damages)
                {
                    if (sd.IsLineDamage && !drawLineDamage)
                        continue;

                    if (!sd.IsLineDamage && !drawPointDamage)
                        continue;

                    // Damages coded BCA or BCC also get a block inserted at the station position,
                    // even when the damage is not drawn as a curve below.
                    PositionVector? stationPosition = pipe.GetPositionAtDistance(station.Distance);
                    if (stationPosition.HasValue)
                    {
                        string classCode = sd.Code;
                        switch (classCode)
                        {
                            case "BCA":
                                InsertBlockBCA(station, pipe, sd, stationPosition.Value);
                                break;
                            case "BCC":
                                InsertBlockBCC(station, pipe, sd, stationPosition.Value);
                                break;
                        }
                    }

                    if (!sd.IsDrawn)
                        continue;

                    // The damage curve follows the pipe from the station for the damage's length,
                    // e.g. a station at 12.0 with length 1.5 takes the pipe's points from 12.0 to
                    // 13.5.
                    double damageEndDistance = stationDistance + sd.Length;
                    var lineDamagePoints = pipe.GetPoints(stationDistance, damageEndDistance);
                    var color = ColorManager.DamageColor.GetDamageColor(sd.DamageClass);

                    Curve lineDamage = CreateFromPoints(lineDamagePoints);
                    // Line and point damages get different line weights; the colour comes from the
                    // damage's own class, not from the pipe's highest class.
                    lineDamage.LineWeight = sd.IsLineDamage ? PipeDamageLineWeight : PipeDamageWeight;
                    lineDamage.Color = color;
                    CreatedEntities.AddPipeEntity(lineDamage);
                    lineDamage.Layer = sdLayers.Station;
                }
            }
        }

        /// <summary>
        /// Places the texts that DamageTextManager builds for each station's damages at the
        /// station's position on the pipe; stations beyond the pipe are skipped.
        /// </summary>
        private void DrawPipeStationText(Pipe pipe, DamageClass highest, FilteredDrawingData filteredData)
        {
            StatusDataLayers sdLayers = LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);
            foreach (FilteredStation filteredStation in filteredData.Stations)
            {
                DamageStation station = filteredStation.Station;
                double stationDistance = station.Distance;

                PositionVector? stationPositionOnPipe = pipe.GetPositionAtDistance(stationDistance);
                if (!stationPositionOnPipe.HasValue)
                    continue;
                PositionVector curveStationPosition = stationPositionOnPipe.Value;
                PositionVector curveStationPositionText = curveStationPosition;
                var texts = DamageTextManager.DrawText(ColorManager.DamageColor, TextSize.DamageText, IsDrawn3d, station, filteredStation.Damages, curveStationPosition);
                foreach (Entity text in texts)
                {
                    CreatedEntities.AddPipeEntity(text);
                    text.Layer = sdLayers.Station;
                }
            }
        }

        /// <summary>
        /// Draws the full pipe, from distance 0 to its length, coloured by the highest damage
        /// class, only when DrawDamagePipe is set and the pipe is complete; it goes on the
        /// HighestObjectClass layer, not the Station layer.
        /// </summary>
        private void DrawHighestPipeDamagePipe(Pipe pipe, DamageClass highest)
        {
            if (DrawDamagePipe && pipe.IsPipeComplete)
            {
                var pathPoints = pipe.GetPoints(0, pipe.Length);
                Color color = Colors.ColorAssociations.GetDamageClassColor(highest);

                Curve damagePipe = CreateFromPoints(pathPoints);
                damagePipe.LineWeight = PipeHighestDamageWeight;
                damagePipe.Color = color;
                CreatedEntities.AddPipeEntity(damagePipe);
                StatusDataLayers sdLayers = LayerManager.Instance.GetStatusDataLayer(pipe.Abwasser);
                damagePipe.Layer = sdLayers.HighestObjectClass;
            }
        }

        /// <summary>
        /// Counts the points, then builds a Line for exactly two and a Polyline3d for more; with
        /// fewer than two it returns null. The entity is already in the block table record and the
        /// transaction when its geometry is set.
        /// </summary>
        protected Curve CreateFromPoints(IEnumerable<Point3d> points)
        {
            Curve curve = null;
            int count = points.Count();
            if (count == 2)
            {
                var line = new Line();
                Tr.Btr.AppendEntity(line);
                Tr.Tr.AddNewlyCreatedDBObject(line, true);
                line.StartPoint = points.First().ToCADPoint();
                line.EndPoint = points.Last().ToCADPoint();
                curve = line;
            }
            else if (count > 2)
            {
                Polyline3d poly3d = Tr.Tr.CreateEntity<Polyline3d>(Tr.Btr);
                foreach (var point in points)
                {
                    Point3d p = point;
                    poly3d.AppendPoint(p.ToCADPoint());
                }
                curve = poly3d;
            }
            return curve;
        }
    }
}
