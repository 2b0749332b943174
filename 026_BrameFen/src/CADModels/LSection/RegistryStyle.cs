using System;
using CadPlugin.Common;

using Interop.C123YardXRXLib;

using Microsoft.Win32;

using CadPlugin.RenlaTro.SewageElements;

using SewageUtilities;

using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.LSection
{
	/// <summary>
	/// Contains registry row information.
	/// </summary>
	public class RegistryStyle
	{
		/// <summary>
		/// Gets or sets registry row height.
		/// </summary>
		public double RowHeight { get; set; }

		/// <summary>
		/// Gets or sets row text height.
		/// </summary>
		public double TextHeight { get; set; }

		/// <summary>
		/// Gets or sets currently used layer name.
		/// </summary>
		public string Layer { get; set; }

		/// <summary>
		/// Gets or sets layer color.
		/// </summary>
		public Color Color { get; set; }

		/// <summary>
		/// Gets or sets currently used text offset on X axis.
		/// </summary>
		public double TextOffsetX { get; set; }

		/// <summary>
		/// Gets or sets currently used text offset on Y axis.
		/// </summary>
		public double TextOffsetY { get; set; }

		/// <summary>
		/// Gets or sets registry name.
		/// </summary>
		public string RegistryName { get; set; }

		/// <summary>
		/// Gets or sets currently used text style id.
		/// </summary>
		public ObjectId? TextStyleId { get; set; }

		/// <summary>
		/// Loads RegistryStyle information from registry.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="registryName">Name of registry to load data from.</param>
		public RegistryStyle(Document doc, string registryName)
		{
			// Defaults set first stay in place for any value that is missing or does not parse.
			RegistryName = registryName;

			RowHeight = 5;
			TextHeight = 0.8;
			Layer = null;
			Color = Color.FromColor(System.Drawing.Color.Black);
			TextOffsetX = 0.2;
			TextOffsetY = 0;

			// Subkeys are the value name plus registryName, e.g. "Row_Height" + "X" gives
			// "Row_HeightX". A missing key gives null and all defaults stay.
			using (var key = Registry.CurrentUser.OpenSubKey(@"Software\talnorio\LSect"))
			{
				double val;
				string subkey = "Row_Height" + registryName;
				var value = GetRegistryValue(key, subkey);
				if (value != null && DoubleHelper.TryParseDoubleInvariant((string)value, out val))
					RowHeight = val;

				string baseSubkey = "TxtLayout" + registryName;
				subkey = baseSubkey + "Height";
				value = GetRegistryValue(key, subkey);
				if (value != null && DoubleHelper.TryParseDoubleInvariant((string)value, out val))
					TextHeight = val;

				subkey = baseSubkey + "OffsetX";
				value = GetRegistryValue(key, subkey);
				if (value != null && DoubleHelper.TryParseDoubleInvariant((string)value, out val))
					TextOffsetX = val;

				subkey = baseSubkey + "OffsetY";
				value = GetRegistryValue(key, subkey);
				if (value != null && DoubleHelper.TryParseDoubleInvariant((string)value, out val))
					TextOffsetY = val;

				subkey = baseSubkey + "Layer";
				value = GetRegistryValue(key, subkey);
				if (value != null)
				{
					// Expected form "layer|colorIndex"; without a valid index the exception is
					// swallowed after Layer is already set, keeping the default color.
					string[] layerName = ((string)value).Split('|');
					try
					{
						Layer = layerName[0];
						int color = int.Parse(layerName[1]);
						Color = Color.FromColorIndex(ColorMethod.ByAci, (short)color);
					}
					catch (Exception)
					{}
				}

				subkey = baseSubkey + "Style";
				value = GetRegistryValue(key, subkey);
				if (value != null)
				{
					string[] styleName = ((string)value).Split('|');
					try
					{
						string style = styleName[0];
						using (var tr = doc.StartTransaction())
						{
							var textStyleTable = tr.GetObjectRead<TextStyleTable>(tr.Database.TextStyleTableId, false);
							// The record is found by scanning for an exact name match; if none
							// matches, TextStyleId stays null.
							if (textStyleTable != null && textStyleTable.Has(style))
							{
								foreach (ObjectId tableRecord in textStyleTable)
								{
									var record = tr.GetObjectRead<TextStyleTableRecord>(tableRecord, false);
									if (record.Name == style)
									{
										TextStyleId = tableRecord;
										break;
									}
								}
							}

							tr.Commit();
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Creates a copy of the given style.
		/// </summary>
		/// <param name="style">Style to copy.</param>
		public RegistryStyle(RegistryStyle style)
		{
			RegistryName = style.RegistryName;

			// Copies values field by field; Color and TextStyleId are shared references or values
			// as the types define.
			Color = style.Color;
			Layer = style.Layer;
			RowHeight = style.RowHeight;
			TextHeight = style.TextHeight;
			TextOffsetX = style.TextOffsetX;
			TextOffsetY = style.TextOffsetY;
			TextStyleId = style.TextStyleId;
		}

		/// <summary>
		/// Gets registry value.
		/// </summary>
		/// <param name="key">Key to look in.</param>
		/// <param name="subkey">Subkey name.</param>
		/// <returns>Returns the registry value if exists or null otherwise.</returns>
		public static string GetRegistryValue(RegistryKey key, string subkey)
		{
			try
			{
				// Values that are not strings, and any read error, yield null, so callers fall
				// back to defaults.
				return key?.GetValue(subkey) as string;
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
