/*
 * Saves each shaft label's block id under a subdictionary named by the shaft id in the
 * "ShaftLabels" section, and loads them back into ShaftLabel objects for the label manager.
 */
using BrameFen.CADModels.Labels;
using SewageUtilities.PipeLabels;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels
{
    public class ShaftLabelsNOD : SectionNOD
    {
		public override string SectionName => "ShaftLabels";

		public ShaftLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
		{
		}

		public void Save(LabelManager labels)
		{
			using (var tw = doc.StartTransaction())
			{
				var dic = GetDbDictionary(tw);

				string[] ids = labels.ShaftLabels.Select(x => x.Id.ToString()).ToArray();

				// Removes stored shafts that are no longer among the current labels before writing
				// the rest.
				dic.RemoveUnusedEntries(tw, ids);

				foreach (var item in labels.ShaftLabels)
				{
					var key = item.Id.ToString();
					var shaftDic = dic.OpenOrCreateSubDictionary(tw, key);
					shaftDic.SetXrecordData(tw, "BlockId", item.BlockId.Create());
				}
			}
		}

		public void Load(LabelManager labels)
		{

			List<ShaftLabel> shaftLables = new List<ShaftLabel>();

			using (var tw = doc.StartTransaction())
			{

				var dic = GetDbDictionary(tw);

				foreach (DBDictionaryEntry item in dic)
				{
					try
					{
						// The empty catch skips entries with a non-integer key or an unreadable
						// "BlockId" xrecord.
						int id = int.Parse(item.Key);

						var shaftDic = tw.GetObjectRead<DBDictionary>(item.Value);

						var blockId = shaftDic.OpenXrecordReader(tw, "BlockId").GetObjectId(0);

						var shaftLabel = new ShaftLabel(id, blockId);

						shaftLables.Add(shaftLabel);
					}
					catch { }
				}


				// Shaft labels go in the second argument, and the other slots are null.
				labels.AssignExisting(null, shaftLables, null, null, null, null);

			}
		}
	}
}
