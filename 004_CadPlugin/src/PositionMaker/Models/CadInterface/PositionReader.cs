/*
 * Fills the Quantity of each position from attribute data read out of the active drawing. Each
 * position gets a CadPositionData with its own AttributeReader at the same array index, the whole
 * array goes to CadAttributesReader.Process, and then quantities are copied back index by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin.PositionMaker.Models.CadInterface.AttributesReader;
using Inventory.Positions;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace CadPlugin.PositionMaker.Models.CadInterface
{
    class PositionReader
    {
        public static void ReadPositions(IEnumerable<SegmentData> data)
        {
            var count = data.Count();
            var legacyCadPositions = new CadPositionData[count];
            var tabData = data.ToArray();
            for (int i = 0; i < count; i++)
            {
                var position = tabData[i];
                var reader = new AttributeReader();
                var legacyPosition = new CadPositionData(position.GetPositionId())
                {
                    AttributeReader = reader
                };
                legacyCadPositions[i] = legacyPosition;
            }

            // The copy-back loop below relies on this array keeping the same order and length as
            // tabData.
            CadAttributesReader.Process(Application.DocumentManager.MdiActiveDocument, legacyCadPositions);

            for (int i = 0; i < count; i++)
            {
                // Entries that end up null are skipped, so those positions keep their earlier
                // quantity.
                if (legacyCadPositions[i] == null)
                    continue;
                var c = legacyCadPositions[i];
                tabData[i].Quantity = c.Quantity;
            }
        }
    }
}
