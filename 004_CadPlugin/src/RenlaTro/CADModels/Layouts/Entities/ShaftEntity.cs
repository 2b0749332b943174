using MyUtilities.Geometry;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Entities
{
	/// <summary>
	/// Base class for Layout Entities
	/// </summary>
	abstract class ShaftEntity
	{
		/// <summary>
		/// Refresh CAD Entities
		/// </summary>
		/// <param name="s">shaft data</param>
		public abstract void Refresh(SewageElements.Shaft s);
		/// <summary>
		/// Refresh after color changed
		/// </summary>
		public abstract void RefreshColors();
		/// <summary>
		/// Delete CAD Entitites from drawing
		/// </summary>
		public abstract void DeleteFromDrawing();
		/// <summary>
		/// get all draw entities by the pipe, keys are the ids of the drawed things and the list are the ids of attached data that is managed by the drawing entity
		/// e.g. if the pipe has a text for the bottom height (always the case) then the attacheddataMap will have a entry in its dictionary: bottomheightdata_id -> [bottomeight]
		/// </summary>
		public abstract ElementEntities GetEntities(int id);
		/// <summary>
		/// The database id of the shaft
		/// </summary>
		public int ShaftId
		{
			get;
		}
		public LayoutHelper Helper
		{
			get;
		}
		/// <summary>
		/// The shaft id and helper are fixed for the lifetime of the entity.
		/// </summary>
		public ShaftEntity(int shaftId, LayoutHelper helper)
		{
			ShaftId = shaftId;
			Helper = helper;
		}
	}
}
