/*
 * Inserts a vehicle combination's block into an AutoCAD drawing. DrawBlock asks
 * VehicleBlockManager whether a block file named after the builder exists, warns and stops if not,
 * and otherwise loads that block definition from the file's folder. It then builds dimension
 * attributes for the truck and every trailer, lets adjustAttributes add attach-point keys and
 * overwrite rear lengths for bus trailers, and creates a block reference that the user places with
 * a drag jig inside one transaction.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TruckBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Blocks.Drawings
{
    public class BlockDrawManager
    {
        public void DrawBlock(Document doc,
            ComplexBuilder builder,
            Point2d? startPosition = null)
        {
            VehicleBlockManager blockManager = new VehicleBlockManager();
            bool check = blockManager.BlocksExist(builder);
            if (!check)
            {
                string s = "Block for " + builder.Name + " does not exist!";
                // The second assignment replaces the first, so the German text is the one shown in
                // the warning.
                s = "Block für " + builder.Name + " existiert nicht!";
                MessageBox.Show(s, "",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A default Point2d is the origin, so the reference is created there and the jig moves
            // it from that point.
            Point2d pos = new Point2d();
            string fullPath = blockManager.GetBlockPath(builder);
            string blockName = blockManager.GetBlockName(builder);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromOutside(doc.Database,
                Path.GetDirectoryName(fullPath) + "\\",
                blockName);
            // Keys without a suffix describe the truck, and trailer i gets suffix i+1, so the
            // first trailer writes F1, WB1 and R1. Dictionary.Add throws if a key is added twice.
            var attributes = new Dictionary<string, string>()
            {
                ["F"] = formatAttribute(builder.TruckBuilder.Dimensions.FrontLength) ,
                ["WB"] = formatAttribute(builder.TruckBuilder.Dimensions.AckermannWheelbase),
                ["R"] = formatAttribute(builder.TruckBuilder.Dimensions.RearLength),
                ["L"] = formatAttribute(builder.GetTotalLength())
            };

            for (int i = 0; i < builder.TrailerBuilders.Count; i++)
            {
                var dim = builder.TrailerBuilders[i].Dimensions;
                int blockIndex = i + 1;
                attributes.Add("F" + blockIndex, formatAttribute(dim.FrontLength));
                attributes.Add("WB" + blockIndex, formatAttribute(dim.AckermannWheelbase));
                attributes.Add("R" + blockIndex, formatAttribute(dim.RearLength));
            }

            // This must run after the base keys exist, because bus trailers overwrite the R or
            // R<n> values set above.
            adjustAttributes(builder, attributes);

            using (var tr = doc.StartTransaction())
            {
                BlockReference br = CadPlugin.Common.CADBlockHelper.CreateBlockReference(tr,
                    blockName, pos, attributes);
                var startPos = pos.GetAs3d();

                var jig = new CadPlugin.Common.CAD.DefaultDrawJig(startPos, br);
                var result = doc.Editor.Drag(jig);
                // Cancelling aborts the transaction so the created reference is discarded, and any
                // other status commits it.
                if (result.Status == PromptStatus.Cancel)
                    tr.Abort();
                else tr.Commit();
            }
        }

        private string formatAttribute(double d)
        {
            return d.ToStringInvariant(2);
        }

        private void adjustAttributes(ComplexBuilder b, Dictionary<string, string> attributes)
        {

            Dictionary<string, string> attDict = attributes;
            // Rear attach point
            if (b.TruckBuilder is TruckBuilder)
            {
                double val = b.TruckBuilder.Dimensions.RearAttachDistance;
                attDict.Add("T", formatAttribute(val));
            }
            else if (b.TruckBuilder is TruckBoxBuilder)
            {
                // The box variant stores the attach distance with the opposite sign, so 1.2
                // becomes -1.2. A builder of neither type gets no T key.
                double val = -b.TruckBuilder.Dimensions.RearAttachDistance;
                attDict.Add("T", formatAttribute(val));
            }

            for (int i = 0; i < b.TrailerBuilders.Count; i++)
            {
                var tb = b.TrailerBuilders[i];

                int posIndex = i + 1;
                // Rear attach point
                if (tb is TrailerBuilder)
                {
                    double val = (tb.Dimensions as TrailerDimensions)
                        .ConnectionLength;
                    attDict.Add("C" + posIndex, formatAttribute(val));
                }
                // Bus front move
                else if (tb is BusTrailerBuilder)
                {
                    // A bus trailer extends the rear length of the unit in front of it: the truck
                    // for the first trailer (key R), otherwise the previous trailer (key R<i>).
                    // For example, a previous RearLength of 1.5 and a bus FrontLength of -0.8 give
                    // 1.5 + 0.8 = 2.3 before formatting. The indexer overwrites the existing entry
                    // instead of throwing.
                    var dim = i > 0 ? b.TrailerBuilders[i - 1].Dimensions
                        : b.TruckBuilder.Dimensions;
                    
                    var key = "R";
                    if (i > 0)
                        key += (posIndex - 1);
                    attDict[key] = formatAttribute(dim.RearLength
                        + Math.Abs(tb.Dimensions.FrontLength));
                }
            }
        }
    }
}
