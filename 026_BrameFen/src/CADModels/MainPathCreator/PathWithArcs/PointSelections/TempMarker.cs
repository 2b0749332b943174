/*
 * Draws temporary labelled markers at polyline vertices. Initialize creates a per-instance block
 * definition made of a circle, an X and a NAME text. ApplyValue inserts one reference per vertex
 * index, with the point type as the attribute text, and Remove erases it. Initialize must run
 * before ApplyValue, since the references are made from that block. Dispose deletes the block
 * definition unless the instance was built with deleteAllOnDispose false.
 */
using BrameFen.CADModels.CADHelpers;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Common.CAD;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class TempMarker : IDisposable
    {
        private ObjectId blockRecordId;

        private const string attributeName = "NAME";

        private bool deleteEntitiesOnDispose;

        /// <summary>
        /// Shared counter: each new instance takes its value and then increments it, so the first
        /// marker gets 0 and the second 1.
        /// </summary>
        private static int index = 0;
        private int Id = index++;

        private Document doc;

        public string LayerName { get; set; }

        // Id is for distincting between multiple instances of tempMarkers.
        // Not thread safe, don't use in multi threaded env
        private string blockName { get => "TempMarker123_" + Id; }

        public double TextHeight { get; set; } = 0.2;

        /// <summary>
        /// Maps a vertex index to its block reference id; there is at most one marker per index,
        /// because ApplyValue replaces any existing one.
        /// </summary>
        private Dictionary<int, ObjectId> blockRefs = new();

        public TempMarker(Document doc, bool deleteAllOnDispose = true)
        {
            this.doc = doc;
            deleteEntitiesOnDispose = deleteAllOnDispose;
        }

        public void Initialize()
        {
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                // An existing block name means the definition is already there, so nothing is
                // created and the transaction ends without a commit.
                if (tw.DoesBlockNameExist(blockName))
                    return;

                tw.BlockTable.UpgradeOpen();
                tw.ModelSpace.UpgradeOpen();

                // The cross arms run from (-0.1, 0.1) to (0.1, -0.1) and from (-0.1, -0.1) to
                // (0.1, 0.1), centred on the insertion point.
                double radius = 0.1;

                Circle circle = new Circle();
                circle.Center = new Point3d();
                circle.Diameter = radius;

                Line l1 = new Line();
                l1.StartPoint = new Point3d(-radius, radius, 0);
                l1.EndPoint = new Point3d(radius, -radius, 0);
                Line l2 = new Line();
                l2.StartPoint = new Point3d(-radius, -radius, 0);
                l2.EndPoint = new Point3d(radius, radius, 0);

                MText text = new MText();
                text.Contents = attributeName;
                text.Location = new Point3d((radius*0.6), radius, 0);
                var rect = doc.Editor.GetViewRectangle();
                // Label height is 2.5% of the current view height, so a 40-unit-high view gives
                // labels 1 unit tall; the height is fixed when the block is created.
                double textSize = rect.Height * 0.025;
                text.TextHeight = textSize;

                // The MText holds the text NAME, the same key ApplyValue later fills with the
                // point type.
                blockRecordId = CADBlockHelper.CreateNewBlockWithAttributes(tw, blockName, new Entity[] { circle, l1, l2 }, new[] { text });

                text.Dispose();
                tw.Commit();
            }
        }

        public bool DoesExist(int index) => blockRefs.ContainsKey(index);

        public void ApplyValue(int index, Point3d position, SupportedPoint pointType)
        {
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                // A vertex keeps one marker: any old one is erased before the new reference is
                // inserted.
                if (DoesExist(index))
                    Remove(index);

                tw.ModelSpace.UpgradeOpen();
                var blockRef = CADBlockHelper.CreateBlockReference(
                    tw, tw.BlockTable,
                    tw.MS,
                    blockName,
                    position,
                    new Dictionary<string, string>() { [attributeName] = pointType.ToString() }
                    );
                // The layer is created on demand before the reference is moved onto it.
                if(!string.IsNullOrEmpty(LayerName))
                {
                    doc.Database.AddLayerIfDoesntExist(LayerName);
                    blockRef.Layer = LayerName;
                }

                blockRefs[index] = blockRef.ObjectId;

                tw.Commit();
            }
        }

        public void Remove(int index)
        {
            // Unknown indexes are ignored, so clearing an unmarked vertex does nothing.
            if (!DoesExist(index))
                return;

            doc.Erase(blockRefs[index]);
            blockRefs.Remove(index);
        }

        public void Dispose()
        {
            // When built with deleteAllOnDispose false, the block definition is left in the
            // drawing.
            if (!deleteEntitiesOnDispose)
                return;

            using (TransactionWrapper tw = doc.StartTransaction())
            {
                // Removes this instance's block definition by its Id-based name.
                CADBlockHelper.DeleteBlock(tw, blockName);
                tw.Commit();
            }
        }
    }
}
