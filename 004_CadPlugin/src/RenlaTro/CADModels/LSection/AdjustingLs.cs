/*
 * Builds a rectangle around the visible part of a section read from the wrapper, and tests drawing
 * entities against it. The constructor turns the visible start and end stations into terrain
 * stations and uses their difference as the width. It uses the start position as the left and
 * bottom edges, and the top sits twice the terrain height at the visible start above that. It
 * keeps the rectangle as an in-memory polyline and also commits a green copy to the drawing.
 * UpdateRowHeight later moves the bottom edge down, and the extent tests use the current bounds.
 * RegistryStyle loads row and text settings from the current-user registry, and
 * CreatedObjectsIdsList gathers the ids returned by the adjuster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using C123InteropWrapper;
using CadPlugin.RenlaTro.Helpers;

namespace CadPlugin.RenlaTro.CADModels.LSection
{
	public class LSVisualAdjust : IDisposable
	{
		/// <summary>
		/// False when the section's end station equals the width of the visible station range
		/// within 0.0001, e.g. end 250 with a visible range of 0 to 250; otherwise true.
		/// </summary>
		public bool NeedsAdjusting { get; private set; }

		public bool StartStationAdjusted { get; private set; }
		public bool EndStationAdjusted { get; private set; }

		Document doc { get; }

		private Polyline box;

		double MinX { get; }
		double MinY { get; set; }
		double MaxX { get; }
		double MaxY { get; }
		private double startStation { get; }
		private double endStation { get; }

		/// <summary>
		/// Y of the section start position; UpdateRowHeight measures the row offsets down from it.
		/// </summary>
		private double referenceHeightY { get; set; }

		public LSVisualAdjust(Document doc, COM123CADWrapper ls)
		{
			this.doc = doc;
			var visibleSectStartStation = ls.Sect.VisibleStartStation;
			var visibleSectEndStation = ls.Sect.VisibleEndStation;

			var visibleStartTerrainStation = ls.SectTerrain.GetStationAsLSStation(visibleSectStartStation);
			var visibleEndTerrainStation = ls.SectTerrain.GetStationAsLSStation(visibleSectEndStation);
			var position = ls.Sect.GetStartPosition();
			referenceHeightY = position.dY;
			var visibleHeight = ls.SectTerrain.GetHeightAtStationLS(visibleStartTerrainStation);
			var width = visibleEndTerrainStation - visibleStartTerrainStation;
			MinY = MinX = position.dX;

			// E.g. a start Y of 100 and a terrain height of 12 at the visible start give MaxY 124.
			MaxY = position.dY + visibleHeight * 2;
			MaxX = MinX + width;

			// The bottom edge stays at the start Y until UpdateRowHeight moves it down.
			MinY = position.dY;

			var endStation = ls.Sect.EndStation;
			// startStation is fixed at 0, so StartStationAdjusted is true whenever the visible
			// range begins more than 0.001 past zero.
			this.startStation = 0;
			this.endStation = endStation;
			StartStationAdjusted = Math.Abs(visibleSectStartStation) > 0.001;
			EndStationAdjusted = Math.Abs(visibleSectEndStation - this.endStation) > 0.001;

			NeedsAdjusting = true;

			if (Math.Abs(endStation - (visibleSectEndStation - visibleSectStartStation)) < 0.0001)
			{
				NeedsAdjusting = false;
			}

			// createPolyline
			box = new Polyline();
			box.Closed = true;


			// The vertices run top-left, top-right, bottom-right, bottom-left, and UpdateRowHeight
			// relies on indices 2 and 3 being the bottom corners.
			box.AddPoints(new Point2d(MinX, MaxY), new Point2d(MaxX, MaxY), new Point2d(MaxX, MinY),
				new Point2d(MinX, MinY));
			var createBox = true;
			if (createBox)
			{
				// A separate green copy is created and committed in its own transaction; the
				// in-memory box itself is not added to the database.
				using (var tw = doc.StartTransaction())
				{
					var newBox = tw.CreateEntity<Polyline>();
					newBox.Closed = true;
					newBox.Color = Color.FromColor(System.Drawing.Color.Green);
					
					newBox.LineWeight = LineWeight.LineWeight050;
					newBox.AddPoints(box.GetPoints().ToArray());
					tw.Commit();
				}
			}
		}

		/// <summary>
		/// E.g. a reference Y of 100, row top 10 and total height 30 give MinY 60; the new bottom
		/// also applies to the extent tests.
		/// </summary>
		public void UpdateRowHeight(double sewageLSRowTopY, double sewageLSRowTotalHeight)
		{
			MinY = referenceHeightY - sewageLSRowTopY - sewageLSRowTotalHeight;
			box.SetPointAt(2, new Point2d(MaxX, MinY));
			box.SetPointAt(3, new Point2d(MinX, MinY));
		}

		#region LS Positions

		/// <summary>
		/// True when the extents lie wholly beyond any one edge; extents that only touch an edge do
		/// not count as outside.
		/// </summary>
		bool IsAllOutside(Entity e)
		{
			var ex = e.GeometricExtents;
			if (ex.MaxPoint.X < MinX || ex.MinPoint.X > MaxX || ex.MaxPoint.Y < MinY || ex.MinPoint.Y > MaxY)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The bounds are inclusive, so an entity lying exactly on an edge counts as inside.
		/// </summary>
		bool IsAllInside(Entity e)
		{
			var ex = e.GeometricExtents;
			if (ex.MaxPoint.X <= MaxX && ex.MinPoint.X >= MinX && ex.MaxPoint.Y <= MaxY && ex.MinPoint.Y >= MinY)
			{
				return true;
			}

			return false;
		}

		bool IsAnyOutside(Entity e)
		{
			return !IsAllInside(e);
		}

		#endregion

		#region IDisposable Support

		/// <summary>
		/// Disposes only the in-memory box; the committed green copy belongs to the drawing.
		/// </summary>
		public void Dispose()
		{
			box?.Dispose();
			box = null;
		}

		#endregion
	}

	/// <summary>
	/// Starts from fixed defaults and replaces each value only when the registry holds a string
	/// that parses; if the subkey is missing, every default stays.
	/// </summary>
	internal class RegistryStyle
	{
		public RegistryStyle(Document doc,string registryName)
		{
			RegistryName = registryName;
			RowHeight = 5.0;
			TextHeight = 0.8;
			Layer = null;
			Color = Color.FromColor(System.Drawing.Color.Black);
			TextOffsetX = 0.2;
			TextOffsetY = 0;
			using (var subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\talnorio\\LSect"))
			{
				double value;
				string key = "Row_Height" + registryName;
				string panelName;
				
				panelName = GetRegistryValue(subKey,key);
				if(panelName != null && panelName.TryParseDoubleInvariant(out value)) RowHeight = value;

				string prefix = "TxtLayout" + registryName;

				key = prefix + "Height";
				panelName = GetRegistryValue(subKey,key);
				if(panelName != null && panelName.TryParseDoubleInvariant(out value)) TextHeight = value;
				key = prefix + "OffsetX";
				panelName = GetRegistryValue(subKey,key);
				if(panelName != null && panelName.TryParseDoubleInvariant(out value)) TextOffsetX = value;
				key = prefix + "OffsetY";
				panelName = GetRegistryValue(subKey,key);
				if(panelName != null && panelName.TryParseDoubleInvariant(out value)) TextOffsetY = value;

				key = prefix + "Layer";
				panelName = GetRegistryValue(subKey,key);
				if (panelName != null)
				{
					// The value is a layer name, then '|' and an ACI index; without the second
					// part the layer is still taken and the color stays black.
					var splits = panelName.Split('|');
					try
					{
						Layer = splits[0];
						var aci = int.Parse(splits[1]);
						Color = Color.FromColorIndex(ColorMethod.ByAci, (short) aci);
					}
					catch (Exception)
					{
						// ignored
					}
				}
				// TextStyle
				key = prefix + "Style";
				panelName = GetRegistryValue(subKey,key);
				if (panelName != null)
				{
					var splits = panelName.Split('|');
					try
					{
						var textStyleName = splits[0];
						using (var tw = doc.StartTransaction())
						{
							// Scans the table for a record with the exact name; if none matches,
							// TextStyleId stays null.
							var textStyleTable = tw.GetObjectRead<TextStyleTable>(tw.Database.TextStyleTableId);
							if (textStyleTable != null)
							{
								if (textStyleTable.Has(textStyleName))
								{
									foreach (var record in textStyleTable)
									{
										var textStyleRecord = tw.GetObjectRead<TextStyleTableRecord>(record);
										if (textStyleRecord.Name == textStyleName)
										{
											TextStyleId = record;
											break;
										}
									}
								}
							}

							tw.Commit();
						}
					}
					catch (Exception)
					{
						// ignored
					}
				}

			}
		}

		/// <summary>
		/// Copies every property from the given style.
		/// </summary>
		public RegistryStyle(RegistryStyle style)
		{
			RegistryName = style.RegistryName;
			Color = style.Color;
			Layer = style.Layer;
			RowHeight = style.RowHeight;
			TextHeight = style.TextHeight;
			TextOffsetX = style.TextOffsetX;
			TextOffsetY = style.TextOffsetY;
			TextStyleId = style.TextStyleId;
		}
		
		public double RowHeight { get; set; }

		public double TextHeight { get;  set; }

		public string Layer { get; set; }

		public Color Color { get; set; }

		public double TextOffsetX { get; set; }
		public double TextOffsetY { get; set; }

		public string RegistryName { get; set; }

		public ObjectId? TextStyleId { get; set; }

		/// <summary>
		/// Returns null for a null key, a missing value, a non-string value or any read error.
		/// </summary>
		public static string GetRegistryValue(Microsoft.Win32.RegistryKey key, string subkey)
		{
			try
			{
				var value = key?.GetValue(subkey);
				return value as string;
			}
			catch (Exception)
			{
				// ignored
			}

			return null;
		}
	}

	public class CreatedObjectsIdsList : List<ObjectId>
	{
		public LSVisualAdjust Adjust { get; set; }

		/// <summary>
		/// Adjust must be set first. An empty result counts as a discard, and a first result with a
		/// new id counts as a replacement, which always wins; e.g. kept, empty, replaced gives
		/// Intersected, while kept, empty gives AllDiscarded.
		/// </summary>
		public AdjustingResult AddRangeAdjusted(TransactionWrapper tw, double? station, params Entity[] entities)
		{
			var res = AdjustingResult.AllIncluded;
			List<Entity> adjustedEntities = new List<Entity>();
			foreach (var entity in entities)
			{
				var adjusted = Adjust.Adjust(tw, entity, station);
				
				if (!adjusted.Any())
				{
					if (res != AdjustingResult.Intersected) res = AdjustingResult.AllDiscarded;
					continue;
				}
				
				if (entity.Id != adjusted.First().Id)
				{
					res = AdjustingResult.Intersected;
				}

				adjustedEntities.AddRange(adjusted);
			}

			// Ids are added in one batch after all entities are processed, in the order the
			// adjuster returned them.
			AddRange(adjustedEntities.Select(x => x.Id).ToArray());

			return res;
		}

		public new void AddRange(params ObjectId[] ids)
		{
			base.AddRange(ids);
		}
	}
}
