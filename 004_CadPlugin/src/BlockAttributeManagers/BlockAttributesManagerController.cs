/*
 * Shows a block attribute dialog and, once it is confirmed, rewrites attribute references of block
 * references inside a single transaction. Apply takes the references selected in the dialog, or
 * every direct reference of the named block when ApplyToAll is set. It updates the visibility and
 * text of attributes whose tags the dialog configured, then calls UpdateAttributesOrder to restack
 * them. That method levels each reference, measures the gaps between its attributes, reorders them
 * by the dialog's indexes, and places them downward from the topmost one before restoring the
 * rotation.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.BlockAttributeManagers
{
	class BlockAttributesManagerController
	{
		public static void Start(Document doc)
		{
			var bav = new BlockAttributeManagerView(doc);
			var res = bav.ShowDialog();

			// Changes are applied only when the dialog closes with OK.
			if (res == System.Windows.Forms.DialogResult.OK)
				Apply(doc, bav.data);
		}

		static void Apply(Document doc, BlockAttributeManagerView.Data data)
		{
			var ids = data.selectedBlocks;
			using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
			{
				if (data.ApplyToAll)
				{
					BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
					BlockTableRecord blockTableRecord = tr.GetObject(bt[data.BlockName], OpenMode.ForRead) as BlockTableRecord;
					// The first argument true limits the result to direct references of this block
					// definition.
					ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, false);
					// The selection list is cleared and refilled in place, so data.selectedBlocks
					// ends up holding every reference of the block.
					ids.Clear();
					foreach (ObjectId item in blockReferenceIds)
						ids.Add(item);
				}

				foreach (ObjectId item in ids)
				{
					BlockReference br = tr.GetObject(item, OpenMode.ForWrite) as BlockReference;
					foreach (ObjectId obj in br.AttributeCollection)
					{
						AttributeReference ar = tr.GetObject(obj, OpenMode.ForWrite) as AttributeReference;
						string attTag = ar.Tag;
						if (data.HasDataChanged)
							if (data.AttributeData.ContainsKey(attTag))
							{
								var attributeSettings = data.AttributeData[attTag];
								ar.Invisible = !attributeSettings.Visible;
								ar.TextString = attributeSettings.AdjustAttributeContent(ar.TextString);
							}
					}

					// Restacking runs for every reference, even when HasDataChanged is false.
					UpdateAttributesOrder(tr, br, data.AttributeData.ToDictionary(x => x.Key, y => y.Value.Index));
				}
				// A single commit covers all references, so an exception before this point leaves
				// none of them changed.
				tr.Commit();
			}
		}

		static void UpdateAttributesOrder(Transaction tr, BlockReference br, Dictionary<string, int> attributesIndexes)
		{
			var r = br.Rotation;
			// Rotating by -r about the insertion point levels the block, so the stacking below can
			// work on plain Y values. The same rotation is reapplied at the end.
			var m = Matrix3d.Rotation(-r, Vector3d.ZAxis, br.Position);
			br.TransformBy(m);

			int count = 0;
			List<AttributeReference> atrefs = new List<AttributeReference>();
			foreach (ObjectId obj in br.AttributeCollection)
			{
				AttributeReference ar = tr.GetObject(obj, OpenMode.ForWrite) as AttributeReference;
				if (attributesIndexes.ContainsKey(ar.Tag))
				{
					++count;
					atrefs.Add(ar);
				}
			}
			// Only attributes with configured tags take part, ordered from top to bottom.
			var sorted = atrefs.OrderByDescending(x => x.Position.Y).Select(y => new AttributeData() { ar = y }).ToArray();

			#region Unify padding
			int iterator = 0;
			double lastPointY = 0;
			double blockTopY = 0;
			foreach (var dbText in sorted)
			{
				double positionY = dbText.ar.Position.Y;
				if (iterator > 0)
				{
					double diff = lastPointY - positionY;
					// For example, a previous Y of 10, this Y of 7 and a height of 2 give a
					// padding of 1.
					sorted[iterator].TopPadding = diff - dbText.ar.Height;
				}
				else
				{
					sorted[0].TopPadding = dbText.ar.Height * 0.3;
					blockTopY = dbText.ar.Position.Y;
				}
				if (blockTopY < dbText.ar.Position.Y)
					blockTopY = dbText.ar.Position.Y;

				++iterator;
				lastPointY = positionY;
			}
			#endregion

			var sortedCopy = sorted.ToArray();
			foreach (var attData in sortedCopy)
			{
				// The dialog's indexes must be distinct and lie within 0..count-1. Each attribute
				// carries its measured padding into its new slot.
				int attReferenceIndex = attributesIndexes[attData.ar.Tag];
				sorted[attReferenceIndex] = attData;
			}

			#region Update attributes position
			double accH = 0;
			AttributeData lastVisibleElement = null;
			bool first = true;
			foreach (var item in sorted)
			{
				AttributeReference dbText = item.ar;
				// The first attribute stays at the top. A following visible one with height 2 and
				// padding 1 lands 3 lower. Hidden attributes add no offset, so the next one closes
				// the gap.
				var h = dbText.Height + item.TopPadding;
				if (first)
				{
					first = false;
					h = 0;
				}
				if (dbText.Invisible)
					h = 0;
				accH += h;
				if (lastVisibleElement == null)
					dbText.Position = new Point3d(dbText.Position.X, blockTopY - accH, dbText.Position.Z);
			}
			#endregion

			m = Matrix3d.Rotation(r, Vector3d.ZAxis, br.Position);
			br.TransformBy(m);
		}

		/// <summary>
		/// Pairs an attribute with the gap measured above it.
		/// </summary>
		class AttributeData
		{
			public double TopPadding;
			public AttributeReference ar;
		}
	}
}
