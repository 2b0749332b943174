using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Entities
{
	/// <summary>
	/// Base pipe entity
	/// </summary>
	abstract class PipeEntity
	{
		/// <summary>
		/// Update the cad entities
		/// </summary>
		/// <param name="p">the pipe</param>
		public abstract void Refresh(SewageElements.Pipe p);
		/// <summary>
		/// Update the draw mode
		/// </summary>
		public abstract void UpdatePipeDrawMode(PipeDrawMode oldMode, SewageElements.Pipe p);
		/// <summary>
		/// Refresh after colors have been changed by user
		/// </summary>
		public abstract void RefreshColors();
		/// <summary>
		/// Erase entities from cad
		/// </summary>
		public abstract void DeleteFromDrawing();
		/// <summary>
		/// The database id of the pipe
		/// </summary>
		public int PipeId
		{
			get;
		}
		/// <summary>
		/// the MiddleBlockReferenceId
		/// </summary>
		public ObjectId MiddleBlockReferenceId
		{
			get;
			protected set;
		}
		public LayoutHelper Helper
		{
			get;
		}

		/// <summary>
		/// Read on every access from the layout settings, so it follows setting changes without
		/// being stored.
		/// </summary>
		public PipeDrawMode DrawMode => Helper.Settings.PipeDraw;

		/// <summary>
		/// The pipe id and helper are fixed for the lifetime of the entity.
		/// </summary>
		public PipeEntity(int pipeId, LayoutHelper helper)
		{
			PipeId = pipeId;
			Helper = helper;
		}
		/// <summary>
		/// get all draw entities by the pipe, keys are the ids of the drawed things and the list are the ids of attached data that is managed by the drawing entity
		/// e.g. if the pipe has a text for the bottom height (always the case) then the attacheddataMap will have a entry in its dictionary: bottomheightdata_id -> [bottomeight]
		/// </summary>
		public abstract ElementEntities GetEntities(int id);
	}
}
