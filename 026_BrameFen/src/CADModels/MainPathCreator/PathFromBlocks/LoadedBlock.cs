/*
 * Holds one picked block reference. Its id is given at construction, while position and attribute
 * pairs are read only when Initialize runs inside a transaction; until then Attributes is null. A
 * repeated attribute key would make ToDictionary throw.
 */
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.MainPathCreator.PathFromBlocks
{
    public class LoadedBlock
    {
        public ObjectId BlockId { get; }
        public Point3d Position { get; private set; }
        public Dictionary<string, string> Attributes { get; private set; }

		public LoadedBlock(ObjectId blockId)
        {
            BlockId = blockId;
		}

		public void Initialize(TransactionWrapper tw)
        {
			var blockReference = tw.GetObjectRead<BlockReference>(BlockId);
            this.Attributes = CADBlockHelper.ReadAllBlockAttributes(blockReference, tw).ToDictionary(x => x.Key, x => x.Value);
            Position = blockReference.Position;
		}
	}
}
