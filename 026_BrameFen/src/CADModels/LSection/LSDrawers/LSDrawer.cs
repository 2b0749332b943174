/*
 * Rebuilds the drawn content of longitudinal sections for one sewage network. For each section
 * that is refreshed, the code first removes the network's previously saved row entities. It then
 * sizes the table rows and walks the network's main path, drawing shaft rectangles, pipe lines
 * between consecutive shafts, and input and connection pipes as ellipses with attribute blocks.
 * Each entity id is collected per section and saved. LSDrawer supplies the row dimensions to
 * LSRowsDrawer through the dimensions setter, so they must be assigned before any row text is
 * drawn. LSRowsDrawer keeps material texts across pipes until DrawMergedColumns merges and writes
 * them at the end of each section.
 */
using CadPlugin.Common;
using C123InteropWrapper;
using BrameFen.CADModels.Axis;
using BrameFen.CADModels.CADHelpers;
using Interop.C123YardXRXLib;
using BrameFen.CADModels.NamedObjectsDictionary.LSRows;
using CadPlugin.RenlaTro.Calculations.Connections;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.LSection.LSDrawers
{
    public class LSDrawer
    {
        /// <summary>
        /// RefreshLS loads this block from the blocks folder before any drawing, so the
        /// connection-point references made by drawInputPipes and drawConnectionPipes can find its
        /// definition.
        /// </summary>
        public readonly string ConnectionBlockName = "Anschlusspunkt_LS";

        /// <summary>
        /// One instance is reused for every section and refresh, so it carries the pending material
        /// texts between DrawPipeRows and DrawMergedColumns.
        /// </summary>
        private LSRowsDrawer rowDrawer = new LSRowsDrawer();

        private RowDimensions __dimensions = null;

        /** Dimensions describe Height, skipping rows, calculated start points, widths, names, positions etc.
         */
        private RowDimensions dimensions
        {
            get
            {
                return __dimensions;
            }
            // Assigning dimensions is the only way the row drawer receives its rows; setting the
            // backing field directly would leave rowDrawer using stale rows.
            set
            {
                __dimensions = value;
                rowDrawer.Dimensions = value;
            }
        }

        /// <summary>
        /// Clears the network's saved row entities, then activates and erases each given section in
        /// turn; with no sections passed, only the row entities are removed.
        /// </summary>
        public void DeleteLS(Autodesk.AutoCAD.ApplicationServices.Document doc, C123InteropWrapper.COM123CADWrapper ls, SewageNetwork network, params LSManager.SingleLS[] allLS)
        {
            LSRowEntitiesNod.DeleteAllEntities(doc, network);
            foreach (LSManager.SingleLS entity in allLS)
            {
                ls.Sect.SetActiveLSect(entity.Index);
                ls.Sect.Erase();
            }
        }

        public void RefreshLS(Autodesk.AutoCAD.ApplicationServices.Document doc, C123InteropWrapper.COM123CADWrapper ls, SewageNetwork network, IEnumerable<LSManager.SingleLS> networkAllLS)
        {
            // Old entities are removed before the empty check, so an empty section list still
            // clears the previous drawing.
            LSRowEntitiesNod.DeleteAllEntities(doc, network);
            if (!networkAllLS.Any())
                return;

            // -1 marks that no section was selected beforehand; otherwise the selected section's
            // index is kept and re-activated after all sections are redrawn.
            short start = -1;
            if (ls.Sect.IsLSSelected() != 0)
                start = ls.Sect.index;

            // Layers and the connection block must exist before entities are created on them
            // inside the document lock below.
            LSManager.CheckLayers(doc);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(doc, this.ConnectionBlockName);

            using (doc.LockDocument())
            {
                foreach (LSManager.SingleLS LS in networkAllLS)
                {
                    // Collects the ids of every entity drawn for this one section; they are saved
                    // under lsIndex at the end of the block.
                    using (CreatedObjectsIdsList created = new CreatedObjectsIdsList())
                    {
                        short lsIndex = LS.Index;
                        string terrainName = LS.TerrainName;
                        ls.Sect.SetActiveLSect(lsIndex);

                        AxisOperation.ApplyAxisHeight(doc, lsIndex, network);

                        //check if terrain exists
                        IEnumerable<string> allTerrains = (IEnumerable<string>)ls.Sect.GetTerrains();
                        // If the section's terrain no longer exists, the network's sewage row is
                        // removed from the section and nothing is drawn or saved for it.
                        if (!allTerrains.Contains(terrainName))
                        {
                            ls.Sect.DeleteSewageRow(network.Id);
                            continue;
                        }

                        //get set table row
                        string tableRowConf = ls.Sect.GetSewageRow(network.Id);
                        ls.SectTableRow.SetTableRow(tableRowConf);
                        // A table row configured as not drawn skips the section entirely, leaving
                        // no saved entities for it.
                        if (ls.SectTableRow.Draw == 0) //not draw
                        {
                            continue;
                        }

                        ls.SectTerrain.SetTerrain(terrainName);

                        double lsStart = ls.Sect.VisibleStartStation;
                        double lsEnd = ls.Sect.VisibleEndStation;

                        //convert to station
                        lsStart = ls.SectTerrain.GetLSStationAsStation(lsStart);
                        lsEnd = ls.SectTerrain.GetLSStationAsStation(lsEnd);

                        //get dimensions
                        C123COMPoint3d start3d = ls.Sect.GetStartPosition();
                        double referenceHeight = ls.Sect.RefHeight;
                        double heightAtZeroStation = ls.SectTerrain.GetHeightAtStationLS(lsStart);
                        // A new RowDimensions is built for each section; the assignment goes
                        // through the setter, so rowDrawer gets the same rows. The adjuster is
                        // attached to created before Initialize runs.
                        dimensions = new RowDimensions(doc);
                        LSVisualAdjust adjust = new LSVisualAdjust(doc, ls);
                        created.Adjust = adjust;
                        dimensions.Initialize(doc, network, ls, created);

                        //set row high according to rows configuration
                        ls.SectTableRow.Height = dimensions.TotalHeight;
                        ls.Sect.Update();

                        Pipe lastPipe = null;
                        Shaft lastShaft = null;

                        int indexTest = 0;
                        double lastStation = 0;
                        var networkElements = network.GetMainPathElements();
                        var count = networkElements.Count();
                        int indexElement = 0;
                        // Pipes are only remembered; drawing happens when a shaft is reached. For
                        // example, with the path S1, P1, S2, P2, S3, reaching S2 draws P1 from S1
                        // to S2, and reaching S3 draws P2 from S2 to S3.
                        foreach (SewageElement item in networkElements)
                        {
                            Shaft shaft = item as Shaft;
                            Pipe pipe = item as Pipe;
                            if (shaft != null)
                            {
                                MyUtilities.Geometry.Point3d smp = shaft.CenterSMP;
                                C123COMPoint3d smp3d = new C123COMPoint3d { dX = smp.X, dY = smp.Y, dZ = smp.Z };
                                // A shaft's 3d SMP is converted to a terrain station, then to a
                                // section station, then to a 2d drawing position on the section.
                                double currentStation = ls.SectTerrain.GetStationAt3d(ref smp3d);
                                double currentLStation = ls.SectTerrain.GetStationAsLSStation(currentStation);
                                C123COMPoint3d shaftPos = ls.SectTerrain.GetPosition2dAtStation(currentLStation);

                                bool drawOk = this.drawShaft(doc, ls, new Point2d(shaftPos.dX, shaftPos.dY), shaft.Diameter, shaft.TotalDepth, currentStation, created);
                                drawInputPipes(doc, ls, network, shaft, created);
                                if (lastShaft != null)
                                {
                                    // The pipe line, its connection pipes and its row texts are
                                    // drawn only from the second shaft onward, using the pipe last
                                    // seen between the two shafts.
                                    drawPipe(doc, ls, currentStation, lastPipe, lastShaft, lastStation, shaft, shaftPos, created);
                                    drawConnectionPipes(doc, ls, network, lastPipe, created);
                                    rowDrawer.DrawPipeRows(doc, ls, lastShaft, shaft, lastPipe, created);
                                }

                                // Shaft row texts are skipped when every entity of the shaft
                                // rectangle was discarded by the adjuster. The start and end flags
                                // are true only when this shaft is the very first or the very last
                                // element of the path.
                                if (drawOk)
                                    rowDrawer.DrawShaftRows(doc, ls, currentLStation, shaft, created, indexElement == 0, indexElement + 1 == count);
                                // The section station is stored here, because drawPipe turns
                                // lastStation into a drawing position with GetPosition2dAtStation.
                                lastStation = currentLStation;
                                lastShaft = shaft;
                                indexTest++;
                            }
                            else if (pipe != null)
                            {
                                lastPipe = pipe;
                            }

                            indexElement++;
                        }

                        // Merge columns for text on pipe
                        rowDrawer.DrawMergedColumns(doc, created);
                        // Saving the ids under the network and section index lets the next refresh
                        // or delete remove exactly these entities.
                        LSRowEntitiesNod.SaveEntities(doc, network, lsIndex, created);
                    }
                }
            }

            // Re-activates the section that was selected before the refresh, since the loop leaves
            // the last processed section active.
            if (start >= 0)
                ls.Sect.SetActiveLSect(start);
        }

        /** Draws connection pipes of pipe as ellipses with connection point blocks
         */
        private void drawConnectionPipes(Document doc, COM123CADWrapper ls, SewageNetwork network, Pipe pipe, CreatedObjectsIdsList created)
        {
            C123COMPoint3d lsStartPosition = ls.Sect.GetStartPosition();
            C123COMPoint3d pipeStart = new C123COMPoint3d { dX = pipe.Start.X, dY = pipe.Start.Y, dZ = pipe.Start.Z };
            double pipeStartStation = ls.SectTerrain.GetStationAt3d(ref pipeStart);
            IEnumerable<Pipe> connectionPipes = network.GetConnectionPipes(pipe);

            foreach (Pipe connection in connectionPipes)
            {
                ConnectionPosition position = network.GetConnectionPosition(connection.Id);
                MyUtilities.Geometry.Point3d connectionPoint = PipeConnectionCalculation.CalculateConnectionPoint(position, pipe);
                double height = connectionPoint.Z;
                double offsetY = height;
                offsetY -= ls.Sect.RefHeight;
                offsetY *= ls.Sect.HeightFactor;

                C123COMPoint3d positionLS = ls.SectTerrain.GetPosition2dAtStation(position.Distance2d);
                double angleOffset = Math.Sin(position.AngleRad) * pipe.Diameter * ls.Sect.HeightFactor;

                // Each connection gets its own committed transaction. The ellipse passes through
                // the adjuster at position.Distance2d, while the block id is added to created
                // unadjusted.
                using (TransactionWrapper t = doc.StartTransaction(false))
                {
                    Point3d center = new Point3d(positionLS.dX + pipeStartStation * ls.Sect.ScaleFactor, lsStartPosition.dY + offsetY + angleOffset, 0);
                    Ellipse ellipse = CADEllipseHelper.CreateSimpleEllipse(t, center, connection.Diameter * ls.Sect.ScaleFactor, connection.Diameter * ls.Sect.HeightFactor);
                    created.AddRangeAdjusted(t, position.Distance2d, ellipse);

                    Dictionary<string, string> attributes = new Dictionary<string, string>();
                    attributes["NAME"] = connection.Name;
                    attributes["HOEHE"] = DoubleHelper.ToStringInvariant(height, 2) + "m";
                    attributes["ART"] = "AP";
                    attributes["MATERIAL"] = connection.Material;
                    attributes["ABSTAND-VON-SCHACHT"] = DoubleHelper.ToStringInvariant(position.Distance2d, 2);
                    // The diameter is rounded to three decimals, converted to millimetres and
                    // truncated to an integer; for example, 0.25 becomes "250".
                    attributes["DURCHMESSER"] = ((int)(Math.Round(connection.Diameter, 3) * 1000)).ToString();

                    BlockReference block = CadPlugin.Common.CADBlockHelper.CreateBlockReference(t, t.BlockTable, t.ModelSpace, this.ConnectionBlockName, center, attributes, null);
                    created.Add(block.Id);
                    block.Layer = "123_Lschnitt_KSOpt_LS_Objekte";

                    t.Commit();
                }
            }
        }

        /** Draws input pipes of shaft as ellipses with connection point blocks
         */
        private void drawInputPipes(Document doc, COM123CADWrapper ls, SewageNetwork network, Shaft shaft, CreatedObjectsIdsList created)
        {
            C123COMPoint3d lsStartPosition = ls.Sect.GetStartPosition();
            IEnumerable<Pipe> inputPipes = network.GetInputPipes(shaft);

            foreach (Pipe input in inputPipes)
            {
                ConnectionPosition position = network.GetConnectionPosition(input.Id);
                double smpHeight = shaft.CenterSMP.Z;

                C123COMPoint3d smp = new C123COMPoint3d { dX = shaft.CenterSMP.X, dY = shaft.CenterSMP.Y, dZ = shaft.CenterSMP.Z };
                double station = ls.SectTerrain.GetStationAt3d(ref smp);
                double stationLS = ls.SectTerrain.GetStationAsLSStation(station);
                C123COMPoint3d shaftPosition = ls.SectTerrain.GetPosition2dAtStation(stationLS);
                Point3d center = new Point3d(shaftPosition.dX, lsStartPosition.dY + (smpHeight - ls.Sect.RefHeight + position.Distance2d) * ls.Sect.HeightFactor, 0);

                using (TransactionWrapper t = doc.StartTransaction(false))
                {
                    Ellipse ellipse = CADEllipseHelper.CreateSimpleEllipse(t, center, input.Diameter * ls.Sect.ScaleFactor, input.Diameter * ls.Sect.HeightFactor);
                    created.AddRangeAdjusted(t, position.Distance2d, ellipse);

                    Dictionary<string, string> attributes = new Dictionary<string, string>();
                    attributes["NAME"] = input.Name;
                    attributes["HOEHE"] = DoubleHelper.ToStringInvariant(shaft.CenterSMP.Z + position.Distance2d, 2) + "m";
                    attributes["ART"] = "AP";
                    attributes["MATERIAL"] = input.Material;
                    attributes["ABSTAND-VON-SCHACHT"] = DoubleHelper.ToStringInvariant(position.Distance2d, 2);
                    attributes["DURCHMESSER"] = ((int)(Math.Round(input.Diameter, 3) * 1000)).ToString();

                    BlockReference block = CadPlugin.Common.CADBlockHelper.CreateBlockReference(t, t.BlockTable, t.ModelSpace, this.ConnectionBlockName, center, attributes, null);
                    created.Add(block.Id);
                    block.Layer = "123_Lschnitt_KSOpt_LS_Objekte";

                    t.Commit();
                }
            }
        }

        /** Draws shaft dummy with diameter on profile on exact station
         * Dummy consist of rectangle of shaftDiameter * shaftDepth dimension
         * In this command created includes ids of LS objects created
         */
        private bool drawShaft(Document doc, COM123CADWrapper ls, Point2d dmpPointLS, double shaftDiameter, double shaftDepth, double station, CreatedObjectsIdsList created)
        {
            double widthScale = ls.Sect.ScaleFactor;
            double heightScale = ls.Sect.HeightFactor;

            double realShaftDepth = heightScale * shaftDepth;
            double realSshaftDiameter = widthScale * shaftDiameter;

            Point2d dmp = dmpPointLS;

            using (TransactionWrapper t = doc.StartTransaction(false))
            {
                // dummy represents shaft;
                Polyline line = t.CreateEntity<Polyline>("123_Lschnitt_KSOpt_LS_Objekte");
                line.Closed = true;
                line.AddPoints(
                    new Point2d(dmp.X - realSshaftDiameter / 2, dmp.Y),
                    new Point2d(dmp.X + realSshaftDiameter / 2, dmp.Y),
                    new Point2d(dmp.X + realSshaftDiameter / 2, dmp.Y - realShaftDepth),
                    new Point2d(dmp.X - realSshaftDiameter / 2, dmp.Y - realShaftDepth));

                AdjustingResult res = created.AddRangeAdjusted(t, station, line);

                t.Commit();

                return res != AdjustingResult.AllDiscarded;
            }
        }

        /** Draws pipes from vdp of lastShaft to vdp of shaft (vdp is bottom dmp point of shaft)
         * and a top line offset by pipe diameter
         */
        private void drawPipe(Document doc, COM123CADWrapper ls, double station, Pipe lastPipe, Shaft lastShaft, double lastStation, Shaft shaft, C123COMPoint3d currentDmp, CreatedObjectsIdsList created)
        {
            C123COMPoint3d lastShaftPointLs = ls.SectTerrain.GetPosition2dAtStation(lastStation);
            double pipeDiameter = lastPipe.Diameter;

            Point2d lastShaftDmp = new Point2d(
                lastShaftPointLs.dX + lastShaft.Diameter / 2 * ls.Sect.ScaleFactor,
                lastShaftPointLs.dY - ((lastShaft.CenterDMP.Z - lastPipe.Start.Z) * ls.Sect.HeightFactor));
            //vertical depth
            Point2d shaftDmp = new Point2d(
                currentDmp.dX - shaft.Diameter / 2 * ls.Sect.ScaleFactor,
                currentDmp.dY - ((shaft.CenterDMP.Z - lastPipe.End.Z) * ls.Sect.HeightFactor));

            using (TransactionWrapper t = doc.StartTransaction(false))
            {
                Polyline line = t.CreateEntity<Polyline>("123_Lschnitt_KSOpt_LS_Objekte");
                line.AddPoints(lastShaftDmp, shaftDmp);

                //offsets
                Vector2d vector = new Vector2d(0, pipeDiameter * ls.Sect.HeightFactor);
                Polyline top = t.CreateEntity<Polyline>("123_Lschnitt_KSOpt_LS_Objekte");
                top.AddPoints(
                    lastShaftDmp.Add(vector),
                    shaftDmp.Add(vector));

                created.AddRangeAdjusted(t, station, line, top);

                t.Commit();
            }
        }
    }

    /// <summary>
    /// Writes the text of the table rows under a section. Shaft and pipe texts are drawn at once,
    /// except pipe material texts, which are held in materialRows until DrawMergedColumns combines
    /// neighbouring equal texts.
    /// </summary>
    public class LSRowsDrawer
    {
        private class PipeMergedStationsData
        {
            public double StartLS { get; set; }
            public double EndLS { get; set; }
            public string Text { get; set; }

            public SingleSewageRow LSRow { get; set; }

            public PipeMergedStationsData()
            { }

            /// <summary>
            /// Used while merging so that widening EndLS changes a copy, not the stored entry.
            /// </summary>
            public PipeMergedStationsData(PipeMergedStationsData source)
            {
                this.StartLS = source.StartLS;
                this.EndLS = source.EndLS;
                this.Text = source.Text;
                this.LSRow = source.LSRow;
            }
        }

        private List<PipeMergedStationsData> materialRows = new List<PipeMergedStationsData>();

        public RowDimensions Dimensions { get; set; }

        /* Draws length and slope texts of pipe between start and end shaft,
         * material text is stored to be merged with following pipes
         */
        public void DrawPipeRows(Document doc, COM123CADWrapper ls, Shaft startShaft, Shaft endShaft, Pipe lastPipe, CreatedObjectsIdsList created)
        {
            C123COMPoint3d start = new C123COMPoint3d { dX = startShaft.CenterSMP.X, dY = startShaft.CenterSMP.Y, dZ = startShaft.CenterDMP.Z };
            C123COMPoint3d end = new C123COMPoint3d { dX = endShaft.CenterSMP.X, dY = endShaft.CenterSMP.Y, dZ = endShaft.CenterDMP.Z };

            double startSmp = ls.SectTerrain.GetStationAt3d(ref start);
            double endSmp = ls.SectTerrain.GetStationAt3d(ref end);

            double startLs = ls.SectTerrain.GetStationAsLSStation(startSmp);
            double endLs = ls.SectTerrain.GetStationAsLSStation(endSmp);

            using (TransactionWrapper t = doc.StartTransaction(false))
            {
                SingleSewageRow row1 = Dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeLength2d);
                row1.TextBetweenStation(t, startLs, endLs, row1.GetTextPipe(startShaft, lastPipe, endShaft), created);

                row1 = Dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeData);
                this.materialRows.Add(new PipeMergedStationsData { StartLS = startLs, EndLS = endLs, Text = row1.GetTextPipe(startShaft, lastPipe, endShaft).Trim(), LSRow = row1 });

                row1 = Dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.PipeSlope);
                row1.TextBetweenStation(t, startLs, endLs, row1.GetTextPipe(startShaft, lastPipe, endShaft), created);

                t.Commit();
            }
        }

        /// <summary>
        /// Groups consecutive entries with equal text. Each group starts as a copy of entry i; the
        /// inner loop first compares that entry with itself, then widens EndLS while the texts
        /// match, and stops at the first different entry, which starts the next group. For example,
        /// A, A, B becomes A spanning the first two pipes, then B. The queue is cleared before
        /// drawing.
        /// </summary>
        public void DrawMergedColumns(Document doc, CreatedObjectsIdsList created)
        {
            List<PipeMergedStationsData> merged = new List<PipeMergedStationsData>();
            int i = 0;
            while (i < this.materialRows.Count)
            {
                PipeMergedStationsData current = new PipeMergedStationsData(this.materialRows[i]);
                merged.Add(current);

                for (; i < this.materialRows.Count; i++)
                {
                    PipeMergedStationsData next = this.materialRows[i];
                    if (current.Text == next.Text)
                    {
                        current.EndLS = next.EndLS;
                    }
                    else
                        break;
                }
            }

            this.materialRows.Clear();

            using (TransactionWrapper t = doc.StartTransaction(true))
            {
                foreach (PipeMergedStationsData data in merged)
                    data.LSRow.TextBetweenStation(t, data.StartLS, data.EndLS, data.Text, created);
            }
        }

        /* Draws all shaft data
         */
        public void DrawShaftRows(Document doc, COM123CADWrapper ls, double stationLS, Shaft shaft, CreatedObjectsIdsList created, bool isStartShaft = false, bool isEndShaft = false)
        {
            C123COMPoint3d start3d;
            double start, maxX, maxY;
            ls.SectTableRow.GetDimensions(out start3d, out start, out maxX, out maxY);

            using (TransactionWrapper t = doc.StartTransaction(false))
            {
                SingleSewageRow row1 = Dimensions.Rows.First(x => x.Type == SewageRowType.ShaftName);
                row1.TextOnStationHorizontal(t, stationLS, row1.GetTextShaft(shaft), created);

                row1 = Dimensions.Rows.First(x => x.Type == SewageRowType.Depth);
                row1.TextOnStationVertical(t, stationLS, row1.GetTextShaft(shaft), created, false);

                row1 = Dimensions.Rows.First(x => x.Type == SewageRowType.SMP);
                row1.TextOnStationVertical(t, stationLS, row1.GetTextShaft(shaft), created, false);

                RowShaftRAP rowRap = Dimensions.Rows.FirstOrDefault(x => x.Type == SewageRowType.RAP) as RowShaftRAP;
                var textIn = rowRap.GetTextPipeIn(shaft);
                var textOut = rowRap.GetTextPipeOut(shaft);
                if (!isStartShaft)
                    rowRap.TextOnStationVertical(t, stationLS, textIn, created, false);

                if (!isEndShaft)
                    rowRap.TextOnStationVertical(t, stationLS, textOut, created, !isStartShaft);

                t.Commit();
            }
        }
    }
}
