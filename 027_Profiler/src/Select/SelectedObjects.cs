/*
 * Holds a process-wide selection that is either a list of points or a single ID, never both
 * through these setters: SetObject drops the list to null, and adding points clears the ID.
 */
using System.Collections.Generic;

using Format066Holder;

namespace Profiler.Select
{
	public class SelectedObjects
	{
		private static List<Point2D> objects;
		private static ID id;

		static SelectedObjects()
		{
			objects = new List<Point2D>();
		}

		/// <summary>
		/// Only the list is replaced; the ID is left as it was.
		/// </summary>
		public static void Dispose()
		{
			objects = new List<Point2D>();
		}

		public static void SetObjects(List<Point2D> positions)
		{
			ClearObjects();
			AddObjects(positions);
		}

		/// <summary>
		/// After this call, GetObjects returns null until points are added again.
		/// </summary>
		public static void SetObject(ID id)
		{
			SelectedObjects.id = id;
			objects = null;
		}

		public static ID GetId()
		{
			return id;
		}

		public static List<Point2D> GetObjects()
		{
			return objects;
		}

		public static void ClearObjects()
		{
			if (objects != null)
			{
				objects.Clear();
			}
		}

		public static void AddObject(Point2D position)
		{
			if (objects == null)
			{
				objects = new List<Point2D>();
			}
			objects.Add(position);
			id = null;
		}

		public static void AddObjects(List<Point2D> positions)
		{
			if (objects == null)
			{
				objects = new List<Point2D>();
			}
			objects.AddRange(positions);
			id = null;
		}



	}
}
