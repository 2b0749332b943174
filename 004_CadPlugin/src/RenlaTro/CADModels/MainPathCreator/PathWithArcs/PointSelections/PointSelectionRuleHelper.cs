/*
 * Supporting types for interactive point selection: a rule violation record, a default point
 * assignment, the arguments of a point type change, and TempMarker, which draws labeled markers on
 * vertices. TempMarker creates a per-instance block definition in Initialize, inserts one block
 * reference per vertex index in ApplyValue, erases it in Remove and deletes the block in Dispose.
 * Initialize has to run before ApplyValue, since references are inserted by that block name.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.DatabaseTypesExtensions;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    /// <summary>
    /// One rule violation: the vertex index concerned and the text shown to the user, formatted as
    /// "3 - message" by ToString.
    /// </summary>
    public class RuleCheckItem
    {
        public int Index { get; set; }
        public string Message { get; set; }

        public RuleCheckItem() { }

        public RuleCheckItem(int index, string message = "")
        {
            this.Index = index;
            this.Message = message;
        }

        public override string ToString()
        {
            return $"{Index} - {Message}";
        }
    }
    /// <summary>
    /// Pairs a vertex index with a point type; InitializePoints returns a sequence of these.
    /// </summary>
    public struct DefaultPoint
    {
        public int Index { get; set; }
        public SupportedPoint Point { get; set; }

        public DefaultPoint(int index, SupportedPoint pt)
        {
            Index = index;
            Point = pt;
        }
    }

    /// <summary>
    /// Carries a vertex index with its type before and after a change; a null NewValue means the
    /// type was removed, which the selection classes answer by removing the marker.
    /// </summary>
    public struct PointTypeChangedEventArgs
    {
        public int Index { get; set; }
        public SupportedPoint? OldValue { get; set; }
        public SupportedPoint? NewValue { get; set; }
        public PointTypeChangedEventArgs(int index, SupportedPoint? oldType = null, SupportedPoint? newType = null)
        {
            Index = index;
            NewValue = newType;
            OldValue = oldType;
        }
    }

    /// <summary>
    /// A temporary marker for visualising which point is what type. Use from using(...)
    /// </summary>
    public class TempMarker : IDisposable
    {
        /// <summary>
        /// When set, each marker reference is put on this layer, which is created if missing; null
        /// or empty leaves the layer as the block helper set it.
        /// </summary>
        public string LayerName { get; set; }
        public double TextHeight { get; set; } = 0.2;

        // Counter giving each marker a unique id, increased when a TempMarker is created.
        private static int index = 0;
        /// <summary>
        /// Each instance takes the next number from the static counter, so two markers get
        /// different block names, e.g. ending in _0 and _1.
        /// </summary>
        private int Id = index++;
        private string blockName => "TempMarker123_" + Id.ToString();

        /// <summary>
        /// Maps vertex index to the block reference drawn there.
        /// </summary>
        private Dictionary<int, ObjectId> blockRefs = new Dictionary<int, ObjectId>();
        private ObjectId blockRecordId;
        private const string attributeName = "NAME";

        private bool deleteEntitiesOnDispose;
        Document doc;

        public TempMarker(Document doc, bool deleteAllOnDispose = true)
        {
            this.doc = doc;
            deleteEntitiesOnDispose = deleteAllOnDispose;
        }

        /// <summary>
        /// Create the block for the marker. Temporary marker doesn't work before Initialize is called!
        /// </summary>
        public void Initialize()
        {
            using (var tr = doc.StartTransaction())
            {
                // If a block of this name already exists, it is reused as is and nothing else is
                // done.
                if (CADBlockHelper.DoesBlockNameExist(tr, blockName))
                    return;

                tr.BlockTable.UpgradeOpen();
                tr.ModelSpace.UpgradeOpen();
                double circleRadius = 0.1;
                // The marker is a circle of diameter 0.1 at the origin, crossed by two diagonals
                // spanning -0.1 to 0.1 on each axis, with the NAME attribute text to the upper
                // right.
                Circle circle = new Circle()
                {
                    Center = new Point3d(),
                    Diameter = circleRadius
                };

                Line line = new Line()
                {
                    StartPoint = new Point3d(-circleRadius, circleRadius, 0),
                    EndPoint = new Point3d(circleRadius, -circleRadius, 0),
                };
                Line line2 = new Line()
                {
                    StartPoint = new Point3d(-circleRadius, -circleRadius, 0),
                    EndPoint = new Point3d(circleRadius, circleRadius, 0),
                };
                MText mTextAttribute = new MText
                {
                    Contents = attributeName,
                    Location = new Point3d(circleRadius * 0.6, circleRadius, 0)
                };

                //scale dynamically
                var rect = doc.Editor.GetViewRectangle();
                // Text height follows the current view: a view 40 units tall gives 1.0.
                double textHeight = rect.Height * 0.025;
                mTextAttribute.TextHeight = textHeight;
                blockRecordId = CADBlockHelper.CreateNewBlockWithAttributes(tr, blockName,
                    new Entity[] { circle, line, line2 },
                    new MText[] { mTextAttribute });

                tr.Commit();
            }
        }
        public bool DoesExist(int index)
        {
            return blockRefs.ContainsKey(index);
        }

        public void ApplyValue(int index, Point3d position, SupportedPoint pointType)
        {
            using (var tr = doc.StartTransaction())
            {
                // Keeps one reference per index: the old marker is erased before the new one is
                // inserted.
                if (DoesExist(index))
                    Remove(index);

                tr.ModelSpace.UpgradeOpen();
                BlockReference br = CADBlockHelper.CreateBlockReference(
                    tr, tr.BlockTable, (BlockTableRecord)tr.MS, blockName, position,
                    new Dictionary<string, string>
                    {
                        { attributeName, pointType.ToString() }
                    });

                if (!string.IsNullOrEmpty(LayerName))
                {
                    CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LayerName);
                    br.Layer = LayerName;
                }

                blockRefs[index] = br.ObjectId;
                tr.Commit();
            }
        }

        public void Remove(int index)
        {
            if (!DoesExist(index))
                return;

            // ObjectId.GetObject opens through the active top transaction, so Remove must be
            // called while one is open, as ApplyValue does.
            var v = blockRefs[index].GetObject(OpenMode.ForWrite);

            try
            {
                v.Erase();
            }
            finally
            {
                v?.Dispose();
            }

            blockRefs.Remove(index);
        }

        public void Dispose()
        {
            // With deleteAllOnDispose set to false, nothing is deleted and the markers remain in
            // the drawing.
            if (!deleteEntitiesOnDispose) return;

            using (var tr = doc.StartTransaction())
            {
                CADBlockHelper.DeleteBlock(tr, blockName);
                tr.Commit();
            }
        }
    }
}
