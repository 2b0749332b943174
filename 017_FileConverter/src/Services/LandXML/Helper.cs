/*
 * Provides number and point helpers for LandXML text. Points use YXZ order: the first value is Y
 * and the second is X. LoadPointInvariant and PointToString swap them the same way, so a point
 * written by one is read back unchanged by the other.
 */
namespace FileConverter.Services.LandXML
{
	using System;
	using System.Linq;
	using Autodesk.AutoCAD.Geometry;

	internal class Helper
	{

		/// <summary>
		/// Commas become dots before parsing, so "1,5" is read as 1.5.
		/// </summary>
		public static double ParseDoubleInvariant(string s)
		{
			var str = s.Replace(',', '.');
			return DoubleHelper.ParseInvariantDouble(str);
		}

		/// <summary>
		/// Values count as equal when they differ by strictly less than 0.001.
		/// </summary>
		public static bool AreEqual(double d1, double d2)
		{
			double delta = 0.001;
			return System.Math.Abs(d1 - d2) < delta;
		}
		
		/// <summary>
		/// Returns null for a null or empty string. Repeated spaces are skipped. At least two
		/// numbers are needed. Example: "100 200 5" becomes (200, 100, 5), and "100 200" gets Z =
		/// 0.
		/// </summary>
		public static Point3d? LoadPointInvariant(string s)
		{
			if(string.IsNullOrEmpty(s)) return null;

			var strings = s.Trim().Split(new char[] { ' ' });
			strings = strings.Where(t => !string.IsNullOrEmpty(t)).ToArray();

			double[] values = strings.Select(t => t.Replace(",", "."))
				.Select(t => DoubleHelper.ParseInvariantDouble(t)).ToArray();


			double x = values[1];
			double y = values[0];
			double z = values.Length > 2 ? values[2] : 0.0;

			return new Point3d(x, y, z);
		}
		
		public static string PointToString(Point3d p)
		{
			//point will be in YXZ format
			string x = DoubleHelper.ToStringInvariant(p.X, 9);
			string y = DoubleHelper.ToStringInvariant(p.Y, 9);
			string z = DoubleHelper.ToStringInvariant(p.Z, 9);
			return string.Join(" ", new string[] { y, x, z });
		}
	}
}
