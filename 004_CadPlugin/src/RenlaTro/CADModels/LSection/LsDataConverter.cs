/*
 * Encodes a network id and a terrain name as "id;terrain" and parses that text back. Parsing fails
 * on fewer than two parts, a non-integer id or an empty name, and the id is set before the name
 * check.
 */
using System;
using CadPlugin.RenlaTro.Networks;

namespace CadPlugin.RenlaTro.CADModels.LSection
{
	public class LsDataConverter
	{
		public static string ConvertToString(SewageNetwork network, string terrain)
		{
			return
				$"{network.Id};{terrain}";
		}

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
