using System;
using System.Collections.Generic;
using System.Linq;

using C123InteropWrapper;

using CadPlugin.Common;

using MyUtilities.Geometry;

using BrameFen.CADModels.LSection.LSDrawers;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;

using Interop.C123YardXRXLib;

using Autodesk.AutoCAD.Geometry;

using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace BrameFen.CADModels.LSection
{
	/// <summary>
	/// Lon Section manager entity.
	/// </summary>
	public class LSManager
	{
		///<summary>
		/// Static instance of lon section drawer implementation.
		/// </summary>
		private static LSDrawer drawer { get; } = new LSDrawer();

		/// <summary>
		/// Name of 123 LS Layer where future LS objects will be drawn to.
		/// </summary>
		public const string LSDataLayer = "123_Lschnitt_KSOpt_LS_Objekte";

		/// <summary>
		/// Name of 123 LS Layer where future LS objects will be drawn to.
		/// </summary>
		public const string LSRowLayer = "123_LSchnitt_KSOpt_LS_Texte";

		/// <summary>
		/// Creates LS layers if they don't exist.
		/// </summary>
		/// <param name="doc">Active document.</param>
		public static void CheckLayers(Document doc)
		{
			doc.Database.AddLayerIfDoesntExist(LSDataLayer);
			doc.Database.AddLayerIfDoesntExist(LSRowLayer);
		}

		/// <summary>
		/// Gets indexes of all LS in the drawing.
		/// </summary>
		/// <returns>Returns list of LS indexes (empty if there is no LS).</returns>
		public static List<int> GetAllLS()
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				if (ls.Dwg.DoesLSectExist() == 0)
					return new List<int>();
				return ls.Dwg.GetLSects().Select(x => (int)x).ToList();
			}
		}

		/// <summary>
		/// Checks if given LS has any sewage row.
		/// </summary>
		/// <param name="ls">Instance of COM wrapper.</param>
		/// <param name="lsIndex">Index of LS to check.</param>
		/// <returns>Returns true if LS has at least one sewage row.</returns>
		public static bool DoesLSHaveSewageRow(COM123CADWrapper ls, short lsIndex)
		{
			// Makes lsIndex the active section; the COM calls that follow act on the active one,
			// and it stays active after return.
			ls.Sect.SetActiveLSect(lsIndex);
			int rowCount = ls.Sect.NumberOfSewageRows();
			return rowCount > 0;
		}

		/// <summary>
		/// Checks if given LS has sewage row for given network.
		/// </summary>
		/// <param name="ls">Instance of COM wrapper.</param>
		/// <param name="lsIndex">Index of LS to check.</param>
		/// <param name="networkId">Id of network.</param>
		/// <returns>Returns true if LS has sewage row for the network.</returns>
		public static bool DoesLSHaveSewageRowForNetwork(COM123CADWrapper ls, short lsIndex, int networkId)
		{
			// Activates lsIndex first because GetSewageRow reads from the active section; a null
			// or empty row name counts as no row.
			ls.Sect.SetActiveLSect(lsIndex);
			string rowName = ls.Sect.GetSewageRow(networkId);
			return !string.IsNullOrEmpty(rowName);
		}

		/// <summary>
		/// Gets currently selected LS or just first one available.
		/// </summary>
		/// <param name="selectLS">If true, method will select only existing LS.</param>
		/// <returns>
		/// Returns selected LS index or null if there is no LS.
		/// -or-
		/// Firs LS index if selectLS is true and no LS is selected or null otherwise.
		/// </returns>
		public static int? GetCurrentLS(bool selectLS = true)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				if (ls.Dwg.DoesLSectExist() == 0)
					return null;

				// A drawing can hold sections while none is selected; with selectLS true the first
				// one is activated and returned.
				if (ls.Sect.IsLSSelected() == 0)
				{
					if (!selectLS)
						return null;

					var first = ls.Dwg.GetLSects().First();
					ls.Sect.SetActiveLSect(first);
					return first;
				}
				else
				{
					return ls.Sect.index;
				}
			}
		}

		public static void ZoomLS(int lsIndex)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				ls.Sect.SetActiveLSect((short)lsIndex);
				ls.Sect.ZoomExtents();
			}
		}

		/// <summary>
		/// Gets LS count for given network.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to get LS count of.</param>
		/// <returns>Returns count of LS.</returns>
		public static int GetLSCount(Document doc, SewageNetwork network)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				// The COM call may return null, which is counted as zero sections.
				var ids = ls.Sect.GetAllNetworkLS(network.Id);
				return ids?.Count() ?? 0;
			}
		}

		/// <summary>
		/// Gets all network LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to gather LS from.</param>
		/// <returns>Returns all valid network LS.</returns>
		public static IEnumerable<SingleLS> GetAllNetworkLS(Document doc, SewageNetwork network)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				return GetAllNetworkLS(doc, ls, network);
			}
		}

		/// <summary>
		/// Gets all network LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="ls">Instance of COM wrapper.</param>
		/// <param name="network">Network to gather LS from.</param>
		/// <returns>Returns all valid network LS.</returns>
		public static IEnumerable<SingleLS> GetAllNetworkLS(Document doc, COM123CADWrapper ls, SewageNetwork network)
		{
			var lsList = new List<SingleLS>();
			IEnumerable<int> ids = ls.Sect.GetAllNetworkLS(network.Id);
			// A null id list from COM is treated as empty so the loop and callers never see null.
			if (ids == null)
				ids = Enumerable.Empty<int>();
			foreach (int intIndex in ids)
			{
				// COM section indexes and network ids are shorts, so ids outside the short range
				// wrap.
				short index = (short)intIndex;
				short networkId = (short)network.Id;
				ls.Sect.SetActiveLSect(index);
				var networksIds = ls.Sect.GetAllNetworksIds();
				// A section listed for the network is skipped unless the network id still appears
				// among its networks.
				if (!networksIds.Contains(networkId))
					continue;
				string sewageRowName = ls.Sect.GetSewageRow(networkId);
				string terrainName = ls.Sect.GetNetworkTerrain(networkId);
				var single = new SingleLS(index, terrainName, sewageRowName);
				lsList.Add(single);
			}

			return lsList;
		}

		/// <summary>
		/// Refreshes LS of given network.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to refresh LS of ().</param>
		public static void RefreshLS(Document doc, SewageNetwork network)
		{
			CheckLayers(doc);
			// Terrain vertices are moved to the shaft positions before the drawer redraws, so the
			// redraw uses current terrain.
			RefreshShaftLine(doc, network);
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				var lsList = GetAllNetworkLS(doc, ls, network);
				drawer.RefreshLS(doc, ls, network, lsList);
			}
		}

		/// <summary>
		/// Deletes LS of given network.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to delete LS of.</param>
		public static void DeleteLS(Document doc, SewageNetwork network)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				var lsList = GetAllNetworkLS(doc, ls, network);
				drawer.DeleteLS(doc, ls, network, lsList.ToArray());
			}
		}

		/// <summary>
		/// Refreshes all networks in given LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="mgr">LS data manager.</param>
		/// <param name="lsIndex">Index of LS to refresh.</param>
		public static void RefreshAllNetworksInLS(Document doc, DwgDataManager mgr, int lsIndex)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				ls.Sect.SetActiveLSect((short)lsIndex);

				IEnumerable<int> networksIds = ls.Sect.GetAllNetworksIds();
				foreach (var id in networksIds)
				{
					ls.Sect.SetActiveLSect((short)lsIndex);
					// Networks still referenced by the section but gone from the data manager lose
					// their sewage row instead of being redrawn.
					if (!mgr.DoesNetworkExist(id))
					{
						ls.Sect.DeleteSewageRow(id);
						continue;
					}
					// Networks are loaded on demand so GetNetwork returns a populated network.
					if (!mgr.HasNetworkBeenLoaded(id))
						mgr.LoadNetwork(id);
					var network = mgr.GetNetwork(id);
					var lsList = GetAllNetworkLS(doc, ls, network);
					drawer.RefreshLS(doc, ls, network, lsList);
				}

				// One Update after all networks are processed, rather than one per network.
				ls.Sect.SetActiveLSect((short)lsIndex);
				ls.Sect.Update();
			}
		}

		/// <summary>
		/// Builds a 3D polyline through the main-path shafts, makes it a terrain of the section,
		/// then binds a sewage row to that terrain.
		/// </summary>
		private static void addToExistingLSInternal(Document doc, SewageNetwork network, int lsIndex, COM123CADWrapper ls)
		{
			ObjectId lineDataId;
			List<Point3d> points = new List<Point3d>();
			foreach (Shaft s in network.GetMainPathShafts())
			{
				// Each point takes X and Y from CenterSMP and Z from CenterDMP.
				points.Add(s.CenterSMP.GetOnZ(s.CenterDMP.Z).ToCADPoint());
			}

			using (TransactionWrapper tr = doc.StartTransaction())
			{
				var poly = tr.CreateEntity<Polyline3d>();
				poly.AddPoints(points.ToArray());
				lineDataId = poly.ObjectId;

				// The polyline must be committed so its handle can be passed to the COM side.
				tr.Commit();
			}
			ls.Sect.SetActiveLSect((short)lsIndex);
			string lineGuidHandle = lineDataId.Handle.ToString();
			// The terrain display name follows the pattern "Sewage <id>", for example "Sewage 7".
			string terrainName = "Sewage " + network.Id.ToString();
			string guidTerrName = ls.Sect.AddNewTerrainFromPolyline(lineGuidHandle, terrainName, null);
			ls.SectTerrain.SetTerrain(guidTerrName);
			string rowName = ls.Sect.CreateSewageRow(network.Id, guidTerrName);	
			// The section keeps its network ("id;terrain") for 004's RefreshAllLS (123KSRegen and the
			// refresh after 123LSOPT), which reads it back with GetNetworkDataForLS.
			ls.Sect.SetNetworkDataForLS(lsIndex, LsDataConverter.ConvertToString(network, guidTerrName));
			ls.SectTableRow.SetTableRow(rowName);
			// A freshly created row may be hidden; it is switched to drawn so RefreshShaftLine and
			// MoveShaft, which skip undrawn rows, will update it.
			if (ls.SectTableRow.Draw == 0)
				ls.Sect.SetTableRowDraw(rowName, 1);
			ls.Sect.Update();
		}

		/// <summary>
		/// Adds network to already existing LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to add.</param>
		/// <param name="lsIndex">Index of LS where network will be added.</param>
		public static void AddToExistingLS(Document doc, SewageNetwork network, int lsIndex)
		{
			CheckLayers(doc);
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				if (ls.Dwg.DoesLSectExist() == 0)
					return;
				var lsSects = ls.Dwg.GetLSects();
				// An index not among the drawing's sections is ignored silently.
				if (!lsSects.Any(x => x == lsIndex))
					return;
				addToExistingLSInternal(doc, network, lsIndex, ls);
			}
		}

		/// <summary>
		/// Adds network to new LS and returns created LS index.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to add.</param>
		/// <returns>Returns LS index of created LS.</returns>
		public static int? AddNewLS(Document doc, SewageNetwork network)
		{
			CheckLayers(doc);
			int lsIndex = -1;
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				List<Point3d> points = new List<Point3d>();
				foreach (Shaft s in network.GetMainPathShafts())
				{
					points.Add(s.CenterSMP.GetOnZ(s.CenterDMP.Z).ToCADPoint());
				}
				using (doc.LockDocument())
				{
					ObjectId lineDataId;
					using (var tr = doc.StartTransaction())
					{
						var poly = tr.CreateEntity<Polyline3d>();
						poly.AddPoints(points.ToArray());
						lineDataId = poly.ObjectId;

						tr.Commit();
					}

					// CreateLS returns a negative index on failure; the network is then not added
					// and null is returned after the refresh.
					lsIndex = ls.Sect.CreateLS(lineDataId.Handle.ToString());					
					if (lsIndex >= 0)
						addToExistingLSInternal(doc, network, lsIndex, ls);
				}
			}

			// Runs even when creation failed, so existing sections of the network are still
			// refreshed.
			RefreshLS(doc, network);
			if (lsIndex < 0)
				return null;
			return lsIndex;
		}

		/// <summary>
		/// Adds sewage to existing LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to add.</param>
		/// <param name="lsIndex">Index of LS where sewage will be added.</param>
		public static void AssignToLS(Document doc, SewageNetwork network, int lsIndex)
		{
			throw new NotSupportedException("Adding sewage to existing LS is not supported!");
		}

		/// <summary>
		/// Removes given network from given LS.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to remove.</param>
		/// <param name="lsIndex">LS index to remove network from.</param>
		public static void RemoveFromLS(Document doc, SewageNetwork network, int lsIndex)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				if (ls.Dwg.DoesLSectExist() == 0)
					return;
				var lsSects = ls.Dwg.GetLSects();
				if (!lsSects.Any(x => x == lsIndex))
					return;
				using (doc.LockDocument())
				{
					ls.Sect.SetActiveLSect((short)lsIndex);
					ls.Sect.DeleteSewageRow(network.Id);
					ls.Sect.Update();
				}
			}
		}

		/// <summary>
		/// Removes network from all LS that it belongs to.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to remove.</param>
		public static void RemoveNetwork(Document doc, SewageNetwork network)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				if (ls.Dwg.DoesLSectExist() == 0)
					return;
				var lsSects = ls.Sect.GetAllNetworkLS(network.Id);
				// With no sections for the network, nothing is locked or refreshed.
				if (lsSects == null || !lsSects.Any())
					return;
				using (doc.LockDocument())
				{
					foreach (var lsIndex in lsSects)
					{
						ls.Sect.SetActiveLSect((short)lsIndex);
						ls.Sect.DeleteSewageRow(network.Id);
					}
				}
				// The refresh runs after the rows are deleted, so it only covers sections still
				// listing the network.
				RefreshLS(doc, network);
			}
		}

		/// <summary>
		/// Gets terrain for given network.
		/// </summary>
		/// <param name="network">Network to get terrain for.</param>
		/// <returns>Returns terrain object if exist or null otherwise.</returns>
		public static string GetTerrain(SewageNetwork network)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				return ls.Sect.GetNetworkTerrain(network.Id);
			}
		}

		/// <summary>
		/// Refreshes all terrain lines belonging to network.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to refresh.</param>
		public static void RefreshShaftLine(Document doc, SewageNetwork network)
		{
			var shafts = network.GetMainPathShafts().ToList();
			using (var ls = LSCOMWrapper.CreateWrapper())
			using (doc.LockDocument())
			{
				// The active section is saved here and restored at the end, since the loop changes
				// it.
				short currentIndex = -1;
				if (ls.Sect.IsLSSelected() != 0)
					currentIndex = ls.Sect.index;

				var lsList = GetAllNetworkLS(doc, ls, network);
				foreach (var lsItem in lsList)
				{
					var lsIndex = lsItem.Index;
					string lsTerrainName = lsItem.TerrainName;
					ls.Sect.SetActiveLSect(lsIndex);
					var sewageRowName = ls.Sect.GetSewageRow(network.Id);
					ls.SectTableRow.SetTableRow(sewageRowName);
					// Terrains of rows that are not drawn are left untouched.
					if (ls.SectTableRow.Draw == 0)
						continue;

					ls.SectTerrain.SetTerrain(lsTerrainName);
					// Terrain vertex i is assumed to match main-path shaft i; the index is cast to
					// short.
					for (int i = 0; i < shafts.Count; i++)
					{
						Shaft s = shafts[i];
						ls.SectTerrain.UpdateVertex3d((short)i, s.CenterDMP.X, s.CenterDMP.Y, s.CenterDMP.Z);
					}
				}
				if (currentIndex >= 0)
					ls.Sect.SetActiveLSect(currentIndex);
			}
		}

		/// <summary>
		/// Moves shaft.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network shaft belongs to.</param>
		/// <param name="shaft">Shaft to move.</param>
		public static void MoveShaft(Document doc, SewageNetwork network, Shaft shaft)
		{
			var shafts = network.GetMainPathShafts().ToList();
			// A shaft outside the main path updates no terrain, but RefreshLS still runs.
			int i = shafts.IndexOf(shaft);
			if (i >= 0)
			{
				using (var ls = LSCOMWrapper.CreateWrapper())
				{
					short currentIndex = -1;
					if (ls.Sect.IsLSSelected() != 0)
						currentIndex = ls.Sect.index;
					using (doc.LockDocument())
					{
						var lsList = GetAllNetworkLS(doc, ls, network);
						foreach (var lsItem in lsList)
						{
							var lsIndex = lsItem.Index;
							string lsTerrainName = lsItem.TerrainName;
							ls.Sect.SetActiveLSect(lsIndex);
							var sewageRowName = ls.Sect.GetSewageRow(network.Id);
							ls.SectTableRow.SetTableRow(sewageRowName);
							if (ls.SectTableRow.Draw == 0)
								continue;

							ls.SectTerrain.SetTerrain(lsTerrainName);
							// Only the vertex at the shaft's main-path position is moved to its
							// CenterDMP.
							ls.SectTerrain.UpdateVertex3d((short)i, shaft.CenterDMP.X, shaft.CenterDMP.Y, shaft.CenterDMP.Z);
						}
					}
					if (currentIndex >= 0)
						ls.Sect.SetActiveLSect(currentIndex);
				}
			}
			RefreshLS(doc, network);
		}

		/// <summary>
		/// Adds terrain point between the two shafts.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="sn">Network where connection resides.</param>
		/// <param name="previous">Previous shaft to insert vertex between.</param>
		/// <param name="next">Next shaft to insert vertex between.</param>
		/// <param name="point">Position to add terrain to.</param>
		public static void AddTerrainPoint(Document doc, SewageNetwork sn, Shaft previous, Shaft next, Point3d point)
		{
			if (previous == null && next == null)
				throw new NotSupportedException("Previous and next shafts, can't be both null!");
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				short currentIndex = -1;
				if (ls.Sect.IsLSSelected() != 0)
					currentIndex = ls.Sect.index;

				var lsList = GetAllNetworkLS(doc, ls, sn);
				using (doc.LockDocument())
				{
					foreach (var lsItem in lsList)
					{
						var lsIndex = lsItem.Index;
						string lsTerrainName = lsItem.TerrainName;
						ls.Sect.SetActiveLSect(lsIndex);
						ls.SectTerrain.SetTerrain(lsTerrainName);
						double defStation = ls.Sect.VisibleStartStation;
						double endStation = ls.Sect.VisibleEndStation;
						double maxStation = ls.Sect.EndStation;
						bool isVisibleToEnd = false;
						// The view counts as reaching the end when visible end minus visible start
						// equals the full end station within 0.0001.
						if (Math.Abs(endStation - defStation - maxStation) < 0.0001)
							isVisibleToEnd = true;
						// With no previous shaft the station stays -1 for InsertVertexStation.
						double stationBetween = -1;
						if (previous != null)
						{
							var currentCoord = previous.CenterSMP;
							var currentCtlPoint = new C123COMPoint3d()
							{
								dX = currentCoord.X,
								dY = currentCoord.Y,
								dZ = currentCoord.Z
							};
							// One is added to the previous shaft's station, so the insertion
							// station sits past it.
							double stationCurrent = ls.SectTerrain.GetStationAt3d(ref currentCtlPoint) + 1;
							if (next == null)
								stationBetween = stationCurrent;
							else
							{
								var nextCoord = next.CenterSMP;
								currentCtlPoint.dX = nextCoord.X;
								currentCtlPoint.dY = nextCoord.Y;
								currentCtlPoint.dZ = nextCoord.Z;
								double stationNext = ls.SectTerrain.GetStationAt3d(ref currentCtlPoint);
								// Insertion station is the midpoint, e.g. previous at 10 (11 after
								// the +1) and next at 21 give 16.
								stationBetween = (stationCurrent + stationNext) / 2;
							}
						}
						var insertedStationPoint = ls.SectTerrain.InsertVertexStation(point.X, point.Y, point.Z, stationBetween);

						// If the view reached the end before insertion, it is widened to include
						// the new vertex past the old end.
						if (isVisibleToEnd)
						{
							if (insertedStationPoint < endStation)
								endStation = ls.Sect.EndStation;
							else
								endStation = insertedStationPoint;

							ls.Sect.SetVisibilityMargins(0, endStation);
							ls.Sect.Update();
						}
					}
				}

				if (currentIndex >= 0)
					ls.Sect.SetActiveLSect(currentIndex);
			}
		}

		/// <summary>
		/// Removes terrain point at given position.
		/// </summary>
		/// <param name="doc">Active document.</param>
		/// <param name="network">Network to remove terrain point from.</param>
		/// <param name="position">Position of terrain point to remove.</param>
		public static void RemoveTerrainPoint(Document doc, SewageNetwork network, Point3d position)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				short currentIndex = -1;
				if (ls.Sect.IsLSSelected() != 0)
					currentIndex = ls.Sect.index;

				var lsList = GetAllNetworkLS(doc, ls, network);
				using (doc.LockDocument())
				{
					foreach (var lsItem in lsList)
					{
						var lsIndex = lsItem.Index;
						string lsTerrainName = lsItem.TerrainName;
						ls.Sect.SetActiveLSect(lsIndex);
						ls.SectTerrain.SetTerrain(lsTerrainName);
						var ctlPoint = new C123COMPoint3d()
						{
							dX = position.X,
							dY = position.Y,
							dZ = position.Z
						};
						// The vertex is matched by station within 0.0001, not by coordinates; only
						// the first match is removed.
						double station = ls.SectTerrain.GetStationAt3d(ref ctlPoint);
						for (int i = 0; i < ls.SectTerrain.VertexCount; i++)
						{
							var vert = ls.SectTerrain[(short)i];
							if (Math.Abs(station - vert.dStation) < 0.0001)
							{
								ls.SectTerrain.RemoveVertex((short)i);
								ls.Sect.Update();
								break;
							}
						}
					}
				}

				if (currentIndex >= 0)
					ls.Sect.SetActiveLSect(currentIndex);
			}
		}

		/// <summary>
		/// Sets active Axis in LS description.
		/// </summary>
		/// <param name="index">Axis index to set.</param>
		public static void SetActiveAxis(int index)
		{
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				ls.RoadAxis.SetActive((short)index);
			}
		}

		public static Autodesk.AutoCAD.Geometry.Point3d[] GetAxisZOnGradient(Document doc, int activeLSect, params Autodesk.AutoCAD.Geometry.Point3d[] pt)
		{
			var ret = new List<Autodesk.AutoCAD.Geometry.Point3d>();
			using (var ls = LSCOMWrapper.CreateWrapper())
			{
				using (doc.LockDocument())
				{
					foreach (var item in pt)
					{
						var ep = new C123COMPoint3d()
						{
							dX = item.X,
							dY = item.Y,
							dZ = item.Z
						};

						// The section is reactivated on every point because RoadAxis.SetActive
						// runs in between.
						ls.Sect.SetActiveLSect((short)activeLSect);
						int index = ls.Sect.AssociatedAxisIndex;
						// Returns null for the whole batch when the section has no associated axis
						// or no gradient, dropping points already computed.
						if (index < 0)
						{
							return null;
						}

						ls.RoadAxis.SetActive((short)index);
						var desc = ls.RoadAxis.Description;
						doc.Editor.WriteMessage(string.Format("Refreshing DMP using Axis: '{0} ({1})'", desc, index));
						if(ls.Sect.HasGradient == 0)
						{
							return null;
						}
						var terrains = (string[])ls.Sect.GetTerrains();
						// Terrain "TERR_0" is always used; the terrain list is only checked for
						// being empty.
						var terrain = "TERR_0";
						if(terrains == null || !terrains.Any())
						{
							throw new NotSupportedException();
						}
						ls.SectTerrain.SetTerrain(terrain);
						var s = ls.SectTerrain.GetStationAt3d(ref ep);
						var h = ls.SectTerrain.GetHeightAtStation(s);
						var ha = ls.RoadAxis.GetHeightFor(ref ep);
						// The result takes its Z from the road axis height at the point, not from
						// the terrain.
						var newY = ha;
						ret.Add(item.GetOnZ(newY));
					}
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Describes single LS.
		/// </summary>
		public class SingleLS
		{
			/// <summary>
			/// Lon section index.
			/// </summary>
			public short Index { get; set; }

			/// <summary>
			/// Terrain name of given lon section with given network.
			/// </summary>
			public string TerrainName { get; set; }

			/// <summary>
			/// Sewage row name of given lon section with given network.
			/// </summary>
			public string SewageRowName { get; set; }

			public SingleLS(short index, string terrainName, string sewageRowName)
			{
				this.Index = index;
				this.TerrainName = terrainName;
				this.SewageRowName = sewageRowName;
			}
		}
	}
}
