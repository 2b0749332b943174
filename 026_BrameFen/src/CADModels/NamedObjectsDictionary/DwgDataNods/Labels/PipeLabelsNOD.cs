/*
 * Saves pipe labels to the "PipeLabels" section of the named objects dictionary and restores them.
 * Each label id gets a subdictionary whose "Segments" subdictionary holds, under keys "0", "1", …,
 * the arrow and text object ids of each segment label. Load reads that layout back into PipeLabel
 * objects and passes them to the label manager.
 */
using BrameFen.CADModels.Labels;
using SewageUtilities.PipeLabels;
using LabelObjects = SewageUtilities.PipeLabels.PipeLabelDrawer.LabelObjects;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels
{
    public class PipeLabelsNOD : SectionNOD
    {
		private const string PipeSegmentsEntry = "Segments";
		public override string SectionName => "PipeLabels";


		public PipeLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
		{
		}

		public void Save(LabelManager labels)
		{
			using (var tw = doc.StartTransaction())
			{
				var dic = GetDbDictionary(tw);

				string[] ids = labels.PipeLabels.Select(x => x.Id.ToString()).ToArray();

				// Stored labels whose id is not among the current pipe labels are removed first.
				dic.RemoveUnusedEntries(tw, ids);

				foreach (var label in labels.PipeLabels)
				{
					string labelId = label.Id.ToString();
					var pipeDic = dic.OpenOrCreateSubDictionary(tw, labelId);
					var segmentsDic = pipeDic.OpenOrCreateSubDictionary(tw, PipeSegmentsEntry);


					int labelCount = label.SegmentLabels.Count();
					// Segment entries at or beyond the current count are removed before writing.
					// With 2 segments now, only keys "0" and "1" survive.
					segmentsDic.RemoveUnusedEntries(tw, Enumerable.Range(0, labelCount).Select(x => x.ToString()).ToArray());

					for (int i = 0; i < labelCount; i++)
					{
						LabelObjects segmentLabel = label.SegmentLabels.ElementAt(i);

						var iKey = i.ToString();

						var arrow = segmentLabel.Arrow.Create();
						var texts = segmentLabel.Texts.Select(x => x.Create()).ToArray();

						var labelDic = segmentsDic.OpenOrCreateSubDictionary(tw, iKey);
						labelDic.SetXrecordData(tw, "Arrow", arrow);
						labelDic.SetXrecordData(tw, "Texts", texts);
					}
				}
			}
		}

		public void Load(LabelManager labels)
		{
			List<PipeLabel> pipeLabels = new List<PipeLabel>();

			using (var tw = doc.StartTransaction())
			{

				var dic = GetDbDictionary(tw);

				foreach (DBDictionaryEntry item in dic)
				{
					try
					{
						// A non-numeric key, or any failure while reading a label, skips that
						// label silently through the empty catch.
						int id = int.Parse(item.Key);

						var pipeDic = tw.GetObjectRead<DBDictionary>(item.Value);

						var segmentsDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeSegmentsEntry));

						List<LabelObjects> pipeSegmentsLabels = new List<LabelObjects>();

						// Reads keys 0 to Count-1 by position, which matches the contiguous keys
						// Save writes.
						for (int i = 0; i < segmentsDic.Count; i++)
						{
							var iKey = i.ToString();

							var capLabelDic = tw.GetObjectRead<DBDictionary>(segmentsDic.GetAt(iKey));

							var arrowId = capLabelDic.OpenXrecord(tw, "Arrow").GetReader().GetObjectId(0);

							var textsXrec = capLabelDic.OpenXrecordReader(tw, "Texts");

							List<ObjectId> textIds = new List<ObjectId>();

							// Text ids keep the order in which Save wrote them.
							for (int j = 0; j < textsXrec.DataCount; j++)
							{
								textIds.Add(textsXrec.GetObjectId(j));
							}

							var seg = new LabelObjects(textIds, arrowId);


							pipeSegmentsLabels.Add(seg);
						}

						var pipeLable = new PipeLabel(id, pipeSegmentsLabels);

						pipeLabels.Add(pipeLable);
					}
					catch { }
				}


				// Pipe labels go in the first argument, and the other slots are null.
				labels.AssignExisting(pipeLabels, null, null, null, null, null);

			}
		}
	}
}
