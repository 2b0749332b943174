/*
 * Persists connection pipe labels in a section of the drawing's named objects dictionary and
 * rebuilds them from it. For each label id, Save writes a subdictionary holding a "Blocks" xrecord
 * and a "Segments" subdictionary keyed "0", "1", …, with the arrow and text object ids of each
 * segment label. Load walks the same layout and hands the result to the label manager.
 */
using BrameFen.CADModels.Labels;
using SewageUtilities.PipeLabels;
using LabelObjects = SewageUtilities.PipeLabels.PipeLabelDrawer.LabelObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels
{
    public class ConnectionPipesLabelsNOD : SectionNOD
    {
		private const string PipeSegmentsEntry = "Segments";
		public override string SectionName => "ConnectionPipeLabels";


		public ConnectionPipesLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
		{
		}

		public void Save(LabelManager labels)
		{
			using (var tw = doc.StartTransaction())
			{
				var dic = GetDbDictionary(tw);

				string[] ids = labels.ConnectionPipeLabels.Select(x => x.Id.ToString()).ToArray();

				// Drops stored labels whose id is no longer among the current labels, so deleted
				// labels do not come back on load.
				dic.RemoveUnusedEntries(tw, ids);

				foreach (var label in labels.ConnectionPipeLabels)
				{
					string labelId = label.Id.ToString();
					var pipeDic = dic.OpenOrCreateSubDictionary(tw, labelId);
					var segmentsDic = pipeDic.OpenOrCreateSubDictionary(tw, PipeSegmentsEntry);


					int labelCount = label.SegmentLabels.Count();

					for (int i = 0; i < labelCount; i++)
					{
						LabelObjects segmentLabel = label.SegmentLabels.ElementAt(i);

						var iKey = i.ToString();

						var arrow = segmentLabel.Arrow.Create();
						var texts = segmentLabel.Texts.Select(x => x.Create()).ToArray();

						// Segment keys are the zero-based positions, which Load relies on when it
						// reads keys 0 to Count-1.
						var labelDic = segmentsDic.OpenOrCreateSubDictionary(tw, iKey);
						labelDic.SetXrecordData(tw, "Arrow", arrow);
						labelDic.SetXrecordData(tw, "Texts", texts);
					}

					// Trims segments left over from an earlier save that had more of them: with 5
					// stored and 3 now, keys "3" and "4" go.
					segmentsDic.RemoveUnusedEntries(tw, Enumerable.Range(0, labelCount).Select(x => x.ToString()).ToArray());

					// --------------------------------------------------------------------
					// Blocks
					// --------------------------------------------------------------------
					var blocksArray = label.Blocks.Select(x => x.ToTypedValue()).ToArray();
					// This writes the pipe-level block list once per label.
					pipeDic.SetXrecordData(tw, "Blocks", blocksArray);


				}
			}
		}

		public void Load(LabelManager labels)
		{
			List<ConnectionPipeLabel> pipeLabels = new List<ConnectionPipeLabel>();

			using (var tw = doc.StartTransaction())
			{

				var dic = GetDbDictionary(tw);

				foreach (DBDictionaryEntry item in dic)
				{
					try
					{
						// A key that is not an integer throws here and the empty catch skips the
						// entry. The same happens to any label whose segments, arrow, texts or
						// blocks cannot be read.
						int id = int.Parse(item.Key);

						var pipeDic = tw.GetObjectRead<DBDictionary>(item.Value);

						var segmentsDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeSegmentsEntry));

						List<LabelObjects> pipeSegmentsLabels = new List<LabelObjects>();

						for (int i = 0; i < segmentsDic.Count; i++)
						{
							var iKey = i.ToString();

							var capLabelDic = tw.GetObjectRead<DBDictionary>(segmentsDic.GetAt(iKey));

							// The arrow xrecord holds one id, and only its first value is read.
							var arrowId = capLabelDic.OpenXrecord(tw, "Arrow").GetReader().GetObjectId(0);

							var textsXrec = capLabelDic.OpenXrecordReader(tw, "Texts");

							List<ObjectId> textIds = new List<ObjectId>();

							for (int j = 0; j < textsXrec.DataCount; j++)
							{
								textIds.Add(textsXrec.GetObjectId(j));
							}

							var seg = new LabelObjects(textIds, arrowId);


							pipeSegmentsLabels.Add(seg);
						}
						// --------------------------------------------------------------------
						// Blocks
						// --------------------------------------------------------------------
						var blocksDic = pipeDic.OpenXrecordReader(tw, "Blocks");
						// Loading fails for a label without a "Blocks" entry.
						var blocks = blocksDic.GetAllAs<ObjectId>().ToList();
						// -----------------------------------------------------------------
						var pipeLable = new ConnectionPipeLabel(id, pipeSegmentsLabels, blocks);
						// -----------------------------------------------------------------

						pipeLabels.Add(pipeLable);
					}
					catch { }
				}


				// Connection pipe labels go in the third argument, and the other argument slots
				// get null.
				labels.AssignExisting(null, null, pipeLabels, null, null, null);

			}
		}

	}
}
