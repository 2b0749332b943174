using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Sewage.Create
{
	/// <summary>
	/// Shows the 3D face the terrain heights come from while the end point is picked.
	/// </summary>
	class Face3DHighlight
	{
		ObjectId? faceId;

		public void Highlight(Editor ed, Database db, ObjectId id)
		{
			using (var tr = db.TransactionManager.StartTransaction())
			{
				((Entity)tr.GetObject(id, OpenMode.ForRead)).Highlight();
				tr.Commit();
			}
			faceId = id;
		}

		/// <summary> Nothing to do when no face was highlighted. </summary>
		public void Unhighlight(Database db)
		{
			if (!faceId.HasValue)
				return;
			using (var tr = db.TransactionManager.StartTransaction())
			{
				((Entity)tr.GetObject(faceId.Value, OpenMode.ForRead)).Unhighlight();
				tr.Commit();
			}
			faceId = null;
		}
	}
}
