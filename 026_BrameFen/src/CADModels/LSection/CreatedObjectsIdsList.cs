/*
 * Collects the ids of entities drawn for a section, first passing each entity through an
 * LSVisualAdjust that may erase it; disposing the list disposes that adjuster.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.LSection
{
    public class CreatedObjectsIdsList : List<ObjectId>, IDisposable
	{

		public LSVisualAdjust Adjust { get; set; } = null;
        public AdjustingResult AddRangeAdjusted(TransactionWrapper tw, double? station, params Entity[] entities)
		{
			var result = AdjustingResult.AllIncluded;

			var list = new List<Entity>();
			foreach (var e in entities)
			{
				// Adjust must be set before this call. An entity with no survivors makes the
				// result AllDiscarded unless Intersected was already reached, and Intersected wins
				// whenever the first survivor is a different entity.
				var fixes = Adjust.Adjust(tw, e, station); 
				if (!fixes.Any()) 
				{
					if (result != AdjustingResult.Intersected) result = AdjustingResult.AllDiscarded;
				} 
				else if (e.Id != fixes.First().Id)
				{
					result = AdjustingResult.Intersected;
				}
				else
				{

				}
				list.AddRange(fixes);
			}

			this.AddRange(list.Select(x => x.Id).ToArray());
			return result;
			


		}

		public void AddRange(params ObjectId[] ids)
		{
			base.AddRange(ids);
		}

		public void Dispose()
		{
			Adjust?.Dispose();
			Adjust = null;
		}
	}
}
