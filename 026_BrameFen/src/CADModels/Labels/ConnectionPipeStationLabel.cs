/*
 * Draws the chainage text where a connecting pipe meets a main pipe, as one MText whose id is kept
 * in a list under the pipe id. CreateOrUpdate turns the 2D distance along the main pipe into a
 * whole-plus-remainder text and replaces the previous label with a new MText. It sets the new
 * label's layer and scale-dependent height and aligns it perpendicular to the main pipe at that
 * distance, shifted by the pipe radius to one side. Delete erases every stored label.
 */
using CadPlugin.Common;
using MyUtilities.Geometry;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities.PipeLabels;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace BrameFen.CADModels.Labels
{
    public class ConnectionPipeStationLabel
    {
        public int Id { get; }
        public IEnumerable<ObjectId> StationLabels => stationLabels;
        private List<ObjectId> stationLabels { get; } = new List<ObjectId>();

        public ConnectionPipeStationLabel(int pipeId)
        {
            Id = pipeId;
        }
        public ConnectionPipeStationLabel(int pipeId, IEnumerable<ObjectId> stationLabels)
        {
            Id = pipeId;
            this.stationLabels.AddRange(stationLabels);
        }

        public void CreateOrUpdate(TransactionWrapper tw, 
                                   string layerName, 
                                   Pipe pipe, 
                                   Pipe mainPipe, 
                                   ConnectionPosition connPosition,
                                   bool drawIn2d,
                                   LabelTextScale scale)
        {
            var distance = connPosition.Distance2d;
            // The distance is split at 1000: for example 12345.6 gives 12 and a remainder of
            // 345.6, written as 12+ followed by the remainder formatted by ToStringInvariant(2).
            var meters = (int)(distance / 1000);
            var mm = distance - meters * 1000;
            var text = $"{meters}+{mm.ToStringInvariant(2)}";
            
            var connPointRot = mainPipe.GetDirectionAtDistance2d(distance);
            // The main pipe direction at the connection is turned by -90 degrees about Z, giving
            // the perpendicular that the text runs along.
            connPointRot = connPointRot.Rotate(MyUtilities.Geometry.Vector3d.ZAxis, -90);
            
            // labels deletion
            if(stationLabels.Count != 0)
                tw.Erase(stationLabels[0]);
            
            // Only the first stored label is erased before a fresh MText is created, and the list
            // is then reset to hold just the new id.
            var label = tw.CreateEntity<MText>();
            stationLabels.Clear();
            stationLabels.Add(label.Id);
            label.Contents = text;
            // yFlip is true when the cosine of the connection angle is negative, that is for
            // angles strictly between 90 and 270 degrees; it then anchors the text bottom right
            // instead of bottom left.
            var yFlip = System.Math.Cos(connPosition.AngleDeg * System.Math.PI / 180) < 0;
            label.TextHeight = 0.3;
            label.Layer = layerName;
            // The height taken from the scale replaces the 0.3 assigned two lines above.
            label.TextHeight = LabelTextScaleConverter.GetTextSize(scale);
            var vec = connPointRot.GetAs2d().GetUnitVector();
            CADMTextHelper.AlignWithVector(label,
                                           mainPipe.GetPointAtDistance2d(distance).GetAs2d(),
                                           vec,
                                           new CADMTextHelper.MTextParameters {
                                               TextAlignment = yFlip ? CADMTextHelper.TextAlignment.BottomRight : CADMTextHelper.TextAlignment.BottomLeft
                                           });
            // The label is pushed one main-pipe radius along the perpendicular, in the positive
            // direction when flipped and the negative one otherwise, away from the point on the
            // main pipe.
            label.Location += (vec * (mainPipe.Radius * (yFlip ? 1 : -1))).GetAs3d().ToCADVector();
        }

        public IEnumerable<ObjectId> GetAllIds()
        {
            foreach (var obj in StationLabels)
                yield return obj;

        }
        public void Delete(TransactionWrapper tw)
        {
            // All stored ids are passed to Erase in one call before the list is emptied.
            tw.Erase(stationLabels.ToArray());
            stationLabels.Clear();
        }
    }
}
