using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Sewage.Create;
using CadPlugin.Sewage.Plannings;

namespace CadPlugin.PipeEntitiesJigs
{
	/// <summary>
	/// The texts that go with the cursor while a segment is picked: the labels of the picked shaft
	/// and of the pipe (all that are shown, also those not drawn at the end), one below the other
	/// under the shaft; their contents follow the planning after each move.
	/// </summary>
	class JigTextManager
	{
		readonly PipeShaftDataManager manager;
		readonly Transaction transaction;
		readonly BlockTableRecord modelSpace;
		readonly WaterDirection direction;
		readonly List<KeyValuePair<TextDisplaySingle, MText>> texts = new List<KeyValuePair<TextDisplaySingle, MText>>();

		public IEnumerable<Entity> Texts => texts.Select(x => (Entity)x.Value);

		public JigTextManager(PipeShaftDataManager manager, Transaction transaction, BlockTableRecord modelSpace, WaterDirection direction, JigDataUpdater updater)
		{
			this.manager = manager;
			this.transaction = transaction;
			this.modelSpace = modelSpace;
			this.direction = direction;
			updater.Updated += Refresh;
		}

		DisplaySelectedData CurrentData => new DisplaySelectedData()
		{
			ShaftData = direction == WaterDirection.Downstream ? manager.Data.EndShaft : manager.Data.StartShaft,
			PipeData = manager.Data.Pipe,
		};

		public void Initialize(TextDisplayOrdered display, Point3d point)
		{
			var data = CurrentData;
			var y = data.ShaftData != null ? -data.ShaftData.Radius : -1;
			foreach (var item in display.ShaftDisplayOrder.Concat(display.PipeDisplayOrder))
			{
				if (!item.TextExists(data))
					continue;
				var mtext = new MText();
				modelSpace.AppendEntityCurrentLayer(mtext);
				transaction.AddNewlyCreatedDBObject(mtext, true);
				mtext.Color = Color.FromColor(item.TextColor);
				mtext.TextHeight = item.TextSize;
				mtext.Location = point.Add(new Vector3d(0, y, 0));
				mtext.Contents = item.GetText(data);
				y -= item.TextSize * 1.5;
				texts.Add(new KeyValuePair<TextDisplaySingle, MText>(item, mtext));
			}
		}

		void Refresh()
		{
			var data = CurrentData;
			foreach (var t in texts)
				t.Value.Contents = t.Key.GetText(data);
		}

		public void Finish()
		{
			foreach (var t in texts)
				t.Value.Erase();
			texts.Clear();
		}
	}
}
