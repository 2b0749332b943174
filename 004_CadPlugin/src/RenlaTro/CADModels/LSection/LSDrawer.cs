/*
 * Draws and maintains longitudinal sections (L-sections) of a sewage network's main path through a
 * COM wrapper around the section engine. AddNewLS or AssignToLS store a data string built from the
 * network and a terrain on a section. GetAllLs later parses that string to find the sections
 * belonging to a network and their terrain. RefreshLS clears the entities recorded for the network
 * and redraws shafts, pipes and table-row texts for each such section. The static dimensions field
 * it sets is read by drawPipeRows and drawShaftRows, so those only work after RefreshLS has built
 * it for the active section. MoveShaft, RefreshLS, AddTerrainPoint and RemoveTerrainPoint remember
 * the selected section and reactivate it when they are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.LSRows;

namespace CadPlugin.RenlaTro.CADModels.LSection
{
    /// <summary>
    /// Holds only static members; an instance carries no state.
    /// </summary>
    public class LSDrawer
    {
        public const string LSDataLayer = "123_LSchnitt_Abwasser";
        public const string LSRowLayer = "123_LSchnitt_Abwasser_Schachtbezeichnung";

        /// <summary>
        /// Rebuilt for every drawn section inside RefreshLS; drawPipeRows and drawShaftRows look up
        /// their rows here, so the value belongs to the section most recently set up.
        /// </summary>
        private static RowDimensions dimensions;

        /// <summary>
        /// Called at the start of AddNewLS, AssignToLS and RefreshLS so both layers exist before
        /// entities are added; MoveShaft gets the same check through its final RefreshLS call.
        /// </summary>
        private static void checkLayers(Document doc)
        {
            CadPlugin.Common.CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LSDataLayer);
            CadPlugin.Common.CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LSRowLayer);
        }
        #region Methods
        
        public static void MoveShaft(Document doc, SewageNetwork network, Shaft shaft)
        {
            // This position among the main-path shafts is used directly as the terrain vertex
            // index. It relies on the terrain vertices following the shafts in main-path order, as
            // in the 3D polyline that AddNewLS builds. A shaft that is not on the main path gives
            // -1 and moves no vertex.
            int index = network.GetMainPathShafts().ToList().IndexOf(shaft);

            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                // -1 means no section was selected, and then no section is reactivated at the end.
                short oldIndex = -1;
                if (ls.Sect.IsLSSelected() != 0)
                    oldIndex = ls.Sect.index;

                using (var doclock = doc.LockDocument())
                {
                    var lsects = GetAllLs(doc, ls, network);
                    foreach (var lsect in lsects)
                    {
                        short lsIndex = (short)lsect.Item1;
                        string terrain = lsect.Item2;
                        ls.Sect.SetActiveLSect(lsIndex);

                        string row = ls.Sect.GetSewageRow();
                        ls.SectTableRow.SetTableRow(row);
                        // Sections whose sewage row has Draw set to 0 are skipped, so their
                        // terrain keeps the old shaft position.
                        if (ls.SectTableRow.Draw == 0)
                        {
                            // Row doesn't draw
                            continue;
                        }

                        // The terrain stored with the section must be made active before the
                        // vertex is updated, because UpdateVertex3d works on the active terrain.
                        ls.SectTerrain.SetTerrain(terrain);
                        if (index >= 0)
                            ls.SectTerrain.UpdateVertex3d((short)index, shaft.CenterDMP.X, shaft.CenterDMP.Y, shaft.CenterDMP.Z);
                    }
                }

                if (oldIndex >= 0)
                    ls.Sect.SetActiveLSect(oldIndex);
                // RefreshLS opens its own wrapper and redraws every section of the network, so the
                // drawn shaft follows the moved vertex.
                RefreshLS(doc, network);
            }
        }

        /// <param name="network"></param>
        /// <returns>Index of new L-section if created, null if isn't</returns>
        public static int? AddNewLS(Document doc, SewageNetwork network)
        {
            // The shaft centres are taken in main-path order and become the vertices of a 3D
            // polyline, which gives the new section its path and its initial terrain vertices.
            checkLayers(doc);
            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                var shafts = network.GetMainPathShafts().Select(x => CADGraphicsConverter.ToCADPoint(x.CenterDMP)).ToList();
                ObjectId plId;
                using (var doclock = doc.LockDocument())
                {
                    using (var t = doc.StartTransaction())
                    {
                        var pl = t.CreateEntity<Polyline3d>();
                        pl.AddPoints(shafts.ToArray());
                        plId = pl.ObjectId;
                        // The transaction is committed before CreateLS so that the polyline whose
                        // handle string is passed already exists in the drawing database.
                        t.Commit();
                    }

                    int index = ls.Sect.CreateLS(plId.Handle.ToString());
                    // GetLSects is only called when DoesLSectExist reports at least one section;
                    // otherwise the empty sequence makes the Contains check fail and null is
                    // returned with no data stored.
                    var dyn1 = ls.Dwg.DoesLSectExist() > 0 ? ls.Dwg.GetLSects() : Enumerable.Empty<int>();
                    var all = (IEnumerable<int>)dyn1;
                    if (!all.Contains(index))
                        return null;

                    // Activating the new section makes the following Sect, SectTerrain and
                    // SectTableRow calls act on it.
                    ls.Sect.SetActiveLSect((short)index);

                    var dyn = ls.Sect.GetTerrains();
                    var terrains = dyn as IEnumerable<string>;
                    var terrainId = terrains.ElementAt(0);
                    ls.SectTerrain.SetTerrain(terrainId);

                    string row = ls.Sect.GetSewageRow();
                    ls.SectTableRow.SetTableRow(row);

                    // RefreshLS skips rows whose Draw is 0, so the flag is switched on here to
                    // have the new section drawn.
                    if (ls.SectTableRow.Draw == 0)
                        ls.Sect.SetTableRowDraw(row, 1);

                    ls.Sect.Update();

                    // The network data string ties the section to this network and to its first
                    // terrain; GetAllLs reads it back with TryGetNetworkId.
                    string networkData = LsDataConverter.ConvertToString(network, terrainId);
                    ls.Sect.SetNetworkDataForLS(index, networkData);

                    return index;
                }
            }
        }

        /// <param name="doc"></param>
        /// <param name="network"></param>
        /// <param name="lsIndex">L-Section index</param>
        public static void AssignToLS(Document doc, SewageNetwork network, int lsIndex)
        {
            // Links an existing section, given by its index, to the network by storing the network
            // data string with the section's first terrain; a later RefreshLS then includes it.
            checkLayers(doc);
            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                var shafts = network.GetMainPathShafts().Select(x => CADGraphicsConverter.ToCADPoint(x.CenterDMP)).ToList();
                ObjectId plId;
                using (var doclock = doc.LockDocument())
                {
                    using (var t = doc.StartTransaction())
                    {
                        var pl = t.CreateEntity<Polyline3d>();
                        pl.AddPoints(shafts.ToArray());
                        plId = pl.ObjectId;
                        t.Commit();
                    }

                    ls.Sect.SetActiveLSect((short)lsIndex);

                    var dyn = ls.Sect.GetTerrains();
                    var terrains = dyn as IEnumerable<string>;
                    // First throws InvalidOperationException when the section has no terrain,
                    // before any data is stored.
                    var terrain = terrains.First();
                    string networkData = LsDataConverter.ConvertToString(network, terrain);
                    ls.Sect.SetNetworkDataForLS(lsIndex, networkData);
                }
            }
        }

        /// <summary>
        /// Returns index and terrain pairs, in GetLSects order, for the sections whose stored data
        /// parses and whose network id equals network.Id. Sections with unparsable data or another
        /// network are left out, and with no sections at all the list is empty.
        /// </summary>
        private static IEnumerable<Tuple<int, string>> GetAllLs(Document doc, C123InteropWrapper.COM123CADWrapper ls, SewageNetwork network)
        {
            List<Tuple<int, string>> list = new List<Tuple<int, string>>();
            var dyn = ls.Dwg.DoesLSectExist() > 0 ? ls.Dwg.GetLSects() : Enumerable.Empty<int>();
            IEnumerable<int> indexes = (IEnumerable<int>)dyn;
            foreach (int index in indexes)
            {
                // Placeholders that TryGetNetworkId overwrites when it succeeds.
                int networkId = -1;
                string terrain = "";
                int lsIndex = index;
                string data = ls.Sect.GetNetworkDataForLS(lsIndex);
                if (LsDataConverter.TryGetNetworkId(data, ref networkId, ref terrain))
                {
                    if (networkId != network.Id)
                        continue;

                    list.Add(new Tuple<int, string>(lsIndex, terrain));
                }
            }
            return list;
        }

        public static void RefreshLS(Document doc, SewageNetwork network)
        {
            checkLayers(doc);
            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                short oldIndex = -1;
                if (ls.Sect.IsLSSelected() != 0)
                    oldIndex = ls.Sect.index;

                // The matching sections are collected before the old entities are deleted and the
                // drawing starts.
                var lsects = GetAllLs(doc, ls, network);

                // Removes the entities recorded for this network by earlier refreshes before new
                // ones are drawn and saved.
                LSRowEntitiesNod.DeleteAllEntities(doc, network);

                // One list is used for all sections; its Adjust object is replaced for each
                // section before drawing.
                CreatedObjectsIdsList created = new CreatedObjectsIdsList();
                using (var doclock = doc.LockDocument())
                {
                    foreach (var lsect in lsects)
                    {
                        short lsIndex = (short)lsect.Item1;
                        string terrain = lsect.Item2;

                        ls.Sect.SetActiveLSect(lsIndex);
                        string row = ls.Sect.GetSewageRow();
                        ls.SectTableRow.SetTableRow(row);

                        if (ls.SectTableRow.Draw == 0)
                        {
                            // Row doesn't draw
                            continue;
                        }

                        ls.SectTerrain.SetTerrain(terrain);

                        double startStation = ls.Sect.VisibleStartStation;
                        double endStation = ls.Sect.VisibleEndStation;

                        startStation = ls.SectTerrain.GetLSStationAsStation(startStation);
                        endStation = ls.SectTerrain.GetLSStationAsStation(endStation);

                        Interop.C123YardXRXLib.C123COMPoint3d startDMP = ls.Sect.GetStartPosition();
                        double startHeight = ls.SectTerrain.GetHeightAtStationLS(startStation);

                        // Row layout is rebuilt per section; the table row height is set to the
                        // computed total and the section is updated before any shaft or pipe is
                        // drawn.
                        dimensions = new RowDimensions(doc);
                        LSVisualAdjust visualAdjust = new LSVisualAdjust(doc, ls);
                        created.Adjust = visualAdjust;
                        dimensions.Initialize(doc, ls, created);
                        ls.SectTableRow.Height = dimensions.TotalHeight;
                        ls.Sect.Update();

                        Pipe lastPipe = null;
                        Shaft lastShaft = null;
                        int n = 0;
                        double lastStation = 0;

                        // ii counts every main-path element, pipes included, and marks the start
                        // and end shafts. For shaft, pipe, shaft the count is 3: the first shaft
                        // has ii 0 and is the start, the second has ii 2, and 2 + 1 == 3 makes it
                        // the end. A path that begins or ends with a pipe gives no shaft that
                        // flag.
                        int ii = 0;
                        var all = network.GetMainPathElements();
                        var count = all.Count();
                        foreach (var se in all)
                        {
                            Shaft sh = se as Shaft;
                            Pipe pipe = se as Pipe;

                            if (sh != null)
                            {
                                MyUtilities.Geometry.Point3d p = sh.CenterDMP;
                                var dmp1 = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = p.X, dY = p.Y, dZ = p.Z };
                                // The station comes from the shaft centre on the terrain;
                                // stationLS is its section station, used for row texts, and
                                // currentDmp is its 2D drawing position.
                                double station = ls.SectTerrain.GetStationAt3d(ref dmp1);
                                double stationLS = ls.SectTerrain.GetStationAsLSStation(station);
                                var currentDmp = ls.SectTerrain.GetPosition2dAtStation(station);

                                var drawShaftSuccess = drawShaft(doc, ls, sh, station, currentDmp, created);

                                // A pipe is drawn only when a previous shaft exists, from that
                                // shaft to this one, using the last pipe met between them.
                                if (lastShaft != null)
                                {
                                    drawPipe(doc, ls, station, lastPipe, lastShaft, lastStation, sh, currentDmp, created);
                                    drawPipeRows(doc, ls, lastShaft, sh, lastPipe, created);
                                }

                                // Row texts are written only when the adjuster kept at least part
                                // of the shaft outline.
                                if (drawShaftSuccess)
                                    drawShaftRows(doc, ls, stationLS, sh, created, ii == 0, ii + 1 == count);

                                lastStation = station;
                                lastShaft = sh;
                                n++;
                            }
                            else if (pipe != null)
                            {
                                lastPipe = pipe;
                            }
                            ii++;
                        }

                        // Saves the collected entity IDs under this section index so a later
                        // refresh can delete them.
                        LSRowEntitiesNod.SaveEntities(doc, network, lsIndex, created);

                    }
                }

                if (oldIndex >= 0)
                    ls.Sect.SetActiveLSect(oldIndex);
            }
        }

        /// <summary>
        /// Recomputes both shaft stations from their centres, converts them to section stations and
        /// writes the pipe length, pipe data and slope texts between them.
        /// </summary>
        private static void drawPipeRows(Document doc, C123InteropWrapper.COM123CADWrapper ls, Shaft startShaft, Shaft endShaft, Pipe lastPipe, CreatedObjectsIdsList created)
        {
            var startDmp = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = startShaft.CenterDMP.X, dY = startShaft.CenterDMP.Y, dZ = startShaft.CenterDMP.Z };
            var endDmp = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = endShaft.CenterDMP.X, dY = endShaft.CenterDMP.Y, dZ = endShaft.CenterDMP.Z };

            double startStation = ls.SectTerrain.GetStationAt3d(ref startDmp);
            double endStation = ls.SectTerrain.GetStationAt3d(ref endDmp);

            var startStationLS = ls.SectTerrain.GetStationAsLSStation(startStation);
            var endStationLS = ls.SectTerrain.GetStationAsLSStation(endStation);

            using (var t = doc.StartTransaction())
            {
                var row = dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeLength2d);
                row.TextBetweenStation(t, startStationLS, endStationLS, row.GetTextPipe(startShaft, lastPipe, endShaft), created);

                row = dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeData);
                row.TextBetweenStation(t, startStationLS, endStationLS, row.GetTextPipe(startShaft, lastPipe, endShaft), created);

                row = dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeSlope);
                row.TextBetweenStation(t, startStationLS, endStationLS, row.GetTextPipe(startShaft, lastPipe, endShaft), created);
                t.Commit();
            }
        }

        /// <summary>
        /// The pipe starts half a shaft width right of the previous shaft and ends half a shaft
        /// width left of the current one, lowered by the distance between the shaft centre height
        /// and the pipe end height. Example: Diameter 1.0 and ScaleFactor 1 give 0.5 across;
        /// CenterDMP.Z 100, Start.Z 98 and HeightFactor 10 give 20 down.
        /// </summary>
        private static void drawPipe(Document doc, C123InteropWrapper.COM123CADWrapper ls, double station, Pipe lastPipe, Shaft lastShaft, double lastStation, Shaft shaft, Interop.C123YardXRXLib.C123COMPoint3d currentDmp, CreatedObjectsIdsList created)
        {
            Interop.C123YardXRXLib.C123COMPoint3d lastDmp = ls.SectTerrain.GetPosition2dAtStation(lastStation);

            double diameter = lastPipe.Diameter;
            Point2d start = new Point2d(lastDmp.dX + lastShaft.Diameter / 2 * ls.Sect.ScaleFactor, lastDmp.dY - (lastShaft.CenterDMP.Z - lastPipe.Start.Z) * ls.Sect.HeightFactor);
            Point2d end = new Point2d(currentDmp.dX - shaft.Diameter / 2 * ls.Sect.ScaleFactor, currentDmp.dY - (shaft.CenterDMP.Z - lastPipe.End.Z) * ls.Sect.HeightFactor);

            using (var t = doc.StartTransaction())
            {
                Polyline pl1 = t.CreateEntity<Polyline>();
                pl1.AddPoints(new Point2d[] { start, end });

                // The second line is raised by the pipe diameter in height scale, so the two lines
                // show the pipe's extent; a 0.3 diameter at HeightFactor 10 gives 3 units.
                var visualdiameter = new Vector2d(0, diameter * ls.Sect.HeightFactor);
                Polyline pl2 = t.CreateEntity<Polyline>();
                pl2.AddPoints(new Point2d[] { start.Add(visualdiameter), end.Add(visualdiameter) });

                // Both lines are added with the station of the current shaft, so the adjuster
                // treats them as one group.
                created.AddRangeAdjusted(t, station, pl1, pl2);
                t.Commit();
            }
        }

        /// <summary>
        /// Draws a closed rectangle centred on currentDmp.dX and hanging down from currentDmp.dY.
        /// Example: Diameter 1 and ScaleFactor 2 give width 2, from x - 1 to x + 1; TotalDepth 3
        /// and HeightFactor 10 give 30 down. Returns false only when the adjuster discards the
        /// whole outline.
        /// </summary>
        private static bool drawShaft(Document doc, C123InteropWrapper.COM123CADWrapper ls, Shaft shaft, double station, Interop.C123YardXRXLib.C123COMPoint3d currentDmp, CreatedObjectsIdsList created)
        {
            double width = ls.Sect.ScaleFactor * shaft.Diameter;
            double height = ls.Sect.HeightFactor * shaft.TotalDepth;

            using (var t = doc.StartTransaction())
            {
                Polyline pl = t.CreateEntity<Polyline>();
                pl.Closed = true;
                pl.AddPoints(new Point2d[] { 
                    new Point2d(currentDmp.dX - width/2, currentDmp.dY), 
                    new Point2d(currentDmp.dX + width/2, currentDmp.dY), 
                    new Point2d(currentDmp.dX + width/2, currentDmp.dY - height), 
                    new Point2d(currentDmp.dX - width/2, currentDmp.dY - height) 
                });

                var adjustResult = created.AddRangeAdjusted(t, station, pl);
                t.Commit();

                return adjustResult != AdjustingResult.AllDiscarded;
            }

        }

        /// <summary>
        /// Writes the shaft name horizontally and the depth and SMP values vertically at the
        /// shaft's section station; First throws if any of these rows is missing from dimensions.
        /// </summary>
        private static void drawShaftRows(Document doc, C123InteropWrapper.COM123CADWrapper ls, double stationLS, Shaft shaft, CreatedObjectsIdsList created, bool isStartShaft = false, bool isEndShaft = false)
        {
            Interop.C123YardXRXLib.C123COMPoint3d startpos;
            double width;
            double height;
            double visibleHeight;
            ls.SectTableRow.GetDimensions(out startpos, out visibleHeight, out width, out height);

            using (var t = doc.StartTransaction())
            {
                var row = dimensions.Rows.First(x => x.Type == SewageRowType.ShaftName);
                row.TextOnStationHorizontal(t, stationLS, row.GetTextShaft(shaft), created);

                row = dimensions.Rows.First(x => x.Type == SewageRowType.Depth);
                row.TextOnStationVertical(t, stationLS, row.GetTextShaft(shaft), created, false);

                row = dimensions.Rows.First(x => x.Type == SewageRowType.SMP);
                row.TextOnStationVertical(t, stationLS, row.GetTextShaft(shaft), created, false);

                // The value from GetTextPipeIn is written unless the shaft is the start shaft, and
                // the value from GetTextPipeOut unless it is the end shaft. The final argument is
                // true only when both values go to the same station, on a middle shaft.
                RowShaftRAP rowRAP = dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.RAP) as RowShaftRAP;
                var valueOut = rowRAP.GetTextPipeIn(shaft);
                var valueIn = rowRAP.GetTextPipeOut(shaft);

                if (!isStartShaft)
                    rowRAP.TextOnStationVertical(t, stationLS, valueOut, created, false);

                if (!isEndShaft)
                    rowRAP.TextOnStationVertical(t, stationLS, valueIn, created, !isStartShaft);

                t.Commit();
            }
        }

        /// <summary>
        /// Inserts the point as a terrain vertex in every section of the network, between the given
        /// shafts; at least one of them must be given or NotSupportedException is thrown.
        /// </summary>
        public static void AddTerrainPoint(Document doc, SewageNetwork sn, Shaft previous, Shaft next, Point3d point)
        {
            if (previous == null && next == null)
                throw new NotSupportedException("Previous and next shafts, can't be both null!");

            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                short oldIndex = -1;
                if (ls.Sect.IsLSSelected() != 0)
                    oldIndex = ls.Sect.index;

                var lsects = GetAllLs(doc, ls, sn);

                using (var doclock = doc.LockDocument())
                {
                    foreach (var lsect in lsects)
                    {
                        short lsIndex = (short)lsect.Item1;
                        string terrain = lsect.Item2;

                        ls.Sect.SetActiveLSect(lsIndex);
                        ls.SectTerrain.SetTerrain(terrain);
                        
                        double visibleStart = ls.Sect.VisibleStartStation;
                        double visibleEnd = ls.Sect.VisibleEndStation;
                        double endStation = ls.Sect.EndStation;
                        bool updateVisibleWidth = false;
                        // A section counts as fully shown when its visible width equals EndStation
                        // within 0.0001. Example: visible 0 to 250 with EndStation 250 gives a
                        // difference of 0, so the visible range is widened after the insert.
                        if (Math.Abs((visibleEnd - visibleStart) - endStation) < 0.0001)
                            updateVisibleWidth = true;

                        // Value passed to InsertVertexStation: -1 without a previous shaft, 0 with
                        // only a previous shaft, else the mean of the previous shaft station plus
                        // 1 and the next shaft station. Example: stations 10 and 30 give (11 + 30)
                        // / 2 = 20.5. Stations here come from CenterSMP.
                        double tolerance = -1;
                        if (previous != null)
                        {
                            MyUtilities.Geometry.Point3d p = previous.CenterSMP;
                            var dmp2 = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = p.X, dY = p.Y, dZ = p.Z };
                            double lowerStation = ls.SectTerrain.GetStationAt3d(ref dmp2) + 1;
                            if (next == null)
                            {
                                tolerance += 1;
                            }
                            else
                            {
                                p = next.CenterSMP;
                                var dmp3 = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = p.X, dY = p.Y, dZ = p.Z };
                                double upperStation = ls.SectTerrain.GetStationAt3d(ref dmp3);
                                tolerance = (lowerStation + upperStation) / 2;
                            }
                        }
                        // If the returned value is below the old visible end, the visible end
                        // becomes the section's EndStation after the insert, else the returned
                        // value. Example: 260 against 250 makes the margins 0 to 260.
                        double neww = ls.SectTerrain.InsertVertexStation(point.X, point.Y, point.Z, tolerance);
                        if (updateVisibleWidth)
                        {
                            if (neww < visibleEnd)
                                visibleEnd = ls.Sect.EndStation;
                            else
                                visibleEnd = neww;

                            ls.Sect.SetVisibilityMargins(0, visibleEnd);
                            ls.Sect.Update();
                        }

                    }

                }

                if (oldIndex >= 0)
                    ls.Sect.SetActiveLSect(oldIndex);
            }
        }

        /// <summary>
        /// For each section of the network, the position is turned into a terrain station and the
        /// first vertex whose station lies within 0.0001 is removed. At most one vertex per section
        /// goes, and a section without a match is left unchanged.
        /// </summary>
        public static void RemoveTerrainPoint(Document doc, SewageNetwork network, Point3d position)
        {
            using (var ls = new C123InteropWrapper.COM123CADWrapper())
            {
                short oldIndex = -1;
                if (ls.Sect.IsLSSelected() != 0)
                    oldIndex = ls.Sect.index;

                var lsects = GetAllLs(doc, ls, network);

                using (var doclock = doc.LockDocument())
                {
                    foreach (var lsect in lsects)
                    {
                        short lsIndex = (short)lsect.Item1;
                        string terrain = lsect.Item2;

                        ls.Sect.SetActiveLSect(lsIndex);
                        ls.SectTerrain.SetTerrain(terrain);

                        var p = new Interop.C123YardXRXLib.C123COMPoint3d() { dX = position.X, dY = position.Y, dZ = position.Z };
                        double station = ls.SectTerrain.GetStationAt3d(ref p);
                        for (int i = 0; i < ls.SectTerrain.VertexCount; i++)
                        {
                            var v = ls.SectTerrain[(short)i];
                            if (Math.Abs(station - v.dStation) < 0.0001)
                            {
                                ls.SectTerrain.RemoveVertex((short)i);
                                ls.Sect.Update();
                                break;
                            }
                        }
                    }

                }

                if (oldIndex >= 0)
                    ls.Sect.SetActiveLSect(oldIndex);
            }
        }


        #endregion

        /// <summary>
        /// All work is done through the static methods, so the constructor has nothing to set up.
        /// </summary>
        public LSDrawer()
        {

        }

        private static bool isLSDrawn = false;
    }
}
