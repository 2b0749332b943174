/*
 * Stores, for each shaft, the ids of the blocks in its block label in a named objects dictionary
 * section, and loads them back. Save replaces the whole "Blocks" subdictionary with one xrecord
 * per shaft, keyed by shaft id. Load reads each xrecord back into a BlockLabelData and passes the
 * list to the labels object.
 */
using CadPlugin.Common;
using MyLog;
using BrameFen.CADModels.Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels
{
    internal class KHNeuBlocksLabelsNOD : SectionNOD
    {

		public override string SectionName => "KHNeuBlocks";

		public KHNeuBlocksLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
		{
		}

		public void Save(KHNeuBlocksLabels labels)
		{
			using (var tw = doc.StartTransaction())
			{
				var dic = GetDbDictionary(tw);

				// Removing and recreating "Blocks" means shafts absent from labels.Blocks leave no
				// entry behind.
				dic.Remove("Blocks");
				var blocksDic = dic.OpenOrCreateSubDictionary(tw, "Blocks");

				foreach (KHNeuBlocksLabels.BlockLabelData item in labels.Blocks)
					SaveItem(tw, item, blocksDic);

			}
		}

		public void Load(KHNeuBlocksLabels labels)
		{
			using (var tw = doc.StartTransaction())
			{

				var dic = GetDbDictionary(tw);

				if (dic == null) return;

				// Creates an empty "Blocks" subdictionary when none exists, so a drawing without
				// saved data loads an empty list.
				var blocksDic = dic.OpenOrCreateSubDictionary(tw, "Blocks");

				if (blocksDic == null) return;

				List<KHNeuBlocksLabels.BlockLabelData> blockLabels = new List<KHNeuBlocksLabels.BlockLabelData>();

				foreach (DBDictionaryEntry entry in blocksDic)
				{
					var item = LoadItem(tw, entry);
					blockLabels.Add(item);
				}

				labels.Assign(blockLabels);
			}
		}

		private void SaveItem(TransactionWrapper tw, KHNeuBlocksLabels.BlockLabelData item, DBDictionary dic)
		{

			var ids = item.Ids.Select(x => x.ToTypedValue()).ToArray();
			var key = item.ShaftId.ToString();

			dic.SetXrecordData(tw, key, ids);
		}
		private KHNeuBlocksLabels.BlockLabelData LoadItem(TransactionWrapper tw, DBDictionaryEntry entry)
		{
			try
			{
				var shaftId = int.Parse(entry.Key);

				var xrec = tw.GetObjectRead<Xrecord>(entry.Value);
				var reader = xrec.GetReader();

				var data = new KHNeuBlocksLabels.BlockLabelData(shaftId);

				var ids = reader.GetAllAs<ObjectId>().ToArray();

				for (int i = 0; i < ids.Length; i++)
				{
					// Ids are filled by position, using the collection the BlockLabelData
					// constructor created for this shaft.
					data.Ids[i] = ids[i];
				}
				return data;
			}
			catch (Exception)
			{
				// A failed entry is logged with its key and yields null instead of a
				// BlockLabelData.
				MyTraceSource.Error("Unable to load from NOD block label for entry " + entry.Key);
			}
			return null;
		}

	}
}
