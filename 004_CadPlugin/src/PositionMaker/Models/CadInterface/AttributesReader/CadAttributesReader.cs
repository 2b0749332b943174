/*
 * Totals a quantity attribute over block references that share a position attribute. Process finds
 * every block definition carrying POS-NR and collects all of its references. It wraps each
 * reference in a BlockReferenceProxy, which caches that reference's attributes. The proxies are
 * then grouped by position value. For each requested CadPositionData, the QUANTITY values that
 * parse are added up through its AttributeReader, and the references that contributed are counted.
 * Results are written into the caller's CadPositionData objects. The transaction is never
 * committed, so the drawing is only read.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.Common;
using System.Linq;

namespace CadPlugin.PositionMaker.Models.CadInterface.AttributesReader
{
    class BlockReferenceProxy // cache for values. To minimize the number of Fetches
    {
        public BlockReference Br { get; private set; }
        public Transaction Tr { get; private set; }
        private Dictionary<string, string> attributes { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Set after the first lookup, so all attributes are read at most once per proxy.
        /// </summary>
        private bool attributesAreFetched = false;

        public BlockReferenceProxy(BlockReference br, Transaction tr)
        {
            Br = br;
            Tr = tr;
        }

        public string GetAttributeValue(string attribute)
        {
            // Copies every attribute into the dictionary, and a later duplicate tag overwrites an
            // earlier one.
            if(!attributesAreFetched)
            {
                var allAtributes = CADBlockHelper.ReadAllBlockAttributes(Br, Tr);
                foreach (var pair in allAtributes)
                    attributes[pair.Key] = pair.Value;
            }
            // Set even when the block has no attributes, so an empty result is not fetched again.
            attributesAreFetched = true;
            // A tag the block does not have gives null, which callers treat the same as an empty
            // value.
            if (attributes.ContainsKey(attribute))
                return attributes[attribute];
            else
                return null;
        }
    }

    class CadAttributesReader
    {
        /// <summary>
        /// Gathers the references of every block definition that defines the POS-NR attribute,
        /// including definitions whose references later turn out to have an empty value.
        /// </summary>
        static IEnumerable<BlockReference> GetPositionBlocks(Transaction tr, Database db)
        {
            var positionBlocks = new List<BlockReference>();
            var blocks = CADBlockHelper.GetAllBlockDefinitions(tr, db);
            foreach (var blockDef in blocks)
            {
                if (!CADBlockHelper.DoesAttributeExist(tr, blockDef, AttributePosition))
                    continue;

                ObjectIdCollection brIds = blockDef.GetBlockReferenceIds(true, false);

                foreach (ObjectId id in brIds)
                {
                    var br = tr.GetObjectRead<BlockReference>(id);
                    positionBlocks.Add(br);
                }
            }
            return positionBlocks;
        }
        public static void Process(Document doc, IEnumerable<CadPositionData> positions)
        {
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var data = new Common.TransactionData(doc, tr);
                var brs = GetPositionBlocks(tr, doc.Database);
                // ToList creates each proxy once, so the cache filled during grouping is reused
                // when quantities are read.
                var brProxies = brs.Select(x => new BlockReferenceProxy(x, tr)).ToList();

                var grouped = new Dictionary<string, List<BlockReferenceProxy>>();
                foreach(var brProxy in brProxies)
                {
                    var position = brProxy.GetAttributeValue(AttributePosition);
                    // References with a missing or empty position are left out of every total.
                    if (string.IsNullOrEmpty(position))
                        continue;  
                    if (!grouped.ContainsKey(position))
                        grouped.Add(position, new List<BlockReferenceProxy>());
                    grouped[position].Add(brProxy);
                }
                // Values add onto the existing Quantity and TotalObjects, so calling Process twice
                // on the same objects doubles them. For example, with two "A" references whose
                // QUANTITY is "2.5" and "abc", the result is Quantity +2.5 and TotalObjects +1.
                foreach (var p in positions)
                {
                    if (!grouped.ContainsKey(p.Position))
                        continue;
                    foreach (var br in grouped[p.Position])
                    {
                        double bQuantity = 0d;
                        if (!p.AttributeReader.GetQuantity(br, ref bQuantity))
                            continue;
                        p.Quantity += bQuantity;
                        ++p.TotalObjects;
                    }
                }
            }
        }
        public static readonly string AttributePosition = "POS-NR";
        public static readonly string AttributeQuantity = "QUANTITY";
    }
    class CadPositionData
    {
        public string Position { get; }
        public double Quantity { get; set; }
        public int TotalObjects { get; set;}
        public AttributeReader AttributeReader { get; set; }

        public CadPositionData(string name)
        {
            Position = name;
        }
    }

    class AttributeReader
    {
        /// <summary>
        /// Returns false and leaves quantity untouched when the QUANTITY attribute is missing,
        /// empty, or not a number in invariant-culture form.
        /// </summary>
        public bool GetQuantity(BlockReferenceProxy br, ref double quantity)
        {
            string attribute = br.GetAttributeValue(CadAttributesReader.AttributeQuantity);
            if (string.IsNullOrEmpty(attribute))
                return false;
            double q;
            var b = DoubleHelper.TryParseInvariant(attribute, out q);
            if (!b)
                return false;
            quantity = q;
            return true;
        }
    }
}
