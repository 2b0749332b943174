using System;

namespace BrameFen.CADModels.LSection
{
    public class LsDataConverter
    {
		/// <summary>
		/// The format is "id;terrain", and TryParse reads it back.
		/// </summary>
		public static string ConvertToString(CadPlugin.RenlaTro.Networks.SewageNetwork network, string terrain)
		{
			return $"{network.Id};{terrain}";
		}

		public static bool TryParse(string s, ref short id, ref string terrainName)
		{
			var arr = s.Split(';');
			// A terrain name that itself contains ';' is cut at the first ';'.
			if (arr.Length < 2)
				return false;
			// The id must fit in a short, otherwise parsing fails.
			if (!short.TryParse(arr[0], out var i))
			{
				return false;
			}
			id = i;
			terrainName = arr[1];
			if (string.IsNullOrEmpty(terrainName))
				return false;
			return true;
		}
		/// <summary>
		/// Reverses ConvertToString (004 RenlaTro's form, joined here). The id may be written even
		/// when the method returns false because the terrain part is empty.
		/// </summary>
		public static bool TryGetNetworkId(string s, ref int id, ref string terrainName)
		{
			var parts = s.Split(';');
			if (parts.Length < 2)
			{
				return false;
			}
			if (!int.TryParse(parts[0], out var networkId))
			{
				return false;
			}
			id = networkId;
			terrainName = parts[1];
			if (String.IsNullOrEmpty(terrainName))
			{
				return false;
			}
			return true;
		}
    }
}
