/*
 * Provides AutoCAD editor commands that read NAS XML files and draw their content, show connection
 * chains, test whether a picked point lies inside a polyline, list layers and run a
 * selection-driven marking loop. The parcel loaders follow one path: a file dialog or embedded
 * resource, a declaration read from the start of the stream, a modal selection view, a rewind of
 * the same stream, a full asynchronous parse, error reporting from ErrorNode items, and drawing
 * through DrawService in the order held by NASDefinitionManager. Shared state is the static
 * WriteLog switch, the active document resolved on each access, and the draw-all override on
 * NASDefinitionManager, which the file-based parcel loader sets and restores. A separate helper
 * shifts the coordinate text of a NAS file by a fixed vector.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows;
using System;
using CadPlugin.Common;
using SharedUtilities.Geometry.PointCheck;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using _draviTix.Views.LoadSelections;
using _draviTix.Models.NAS.Models;
using _draviTix.Models.NAS.Models.Core;
using System.Threading.Tasks;
using _draviTix.ViewModel.NASConnectionModels;
using _draviTix.Views;
using _draviTix.Models.IO;
using System.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using DrawingData = _draviTix.Models.DrawingData;

namespace _draviTix
{
    public class MyCommands
    {
        /// <summary>
        /// When true, the load commands print start and finish messages for parsing and drawing to
        /// the command line; error dialogs and timing output do not depend on it.
        /// </summary>
        public static bool WriteLog = false;
        public static bool SeparateInvalidPolylines = false;

        /// <summary>
        /// Serves as the centre of the demo marker in NASLoadDefault and, taken as a vector from
        /// the origin, as the shift OffsetNASFile adds to every coordinate pair.
        /// </summary>
        static Point2d Position123CAD_UTM = new Point2d(444800.202, 5547426.607);
        static Point2d Position123CAD_GPS = new Point2d(50.076547, 8.228545);

        /// <summary>
        /// Evaluated on every access, so code that runs after an await talks to whichever document
        /// is active at that moment.
        /// </summary>
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// Gets the list of layers in the current drawing
        /// </summary>
        /// <returns>A list of layer names</returns>
        public static List<string> GetLayers()
        {
            // Collects names in the order the layer table enumerates its records.
            List<string> layers = new List<string>();
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // Objects are only opened for read, so the transaction is disposed without a commit.
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                LayerTable layerTable = transaction.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                foreach (ObjectId layerId in layerTable)
                {
                    LayerTableRecord layerRecord = transaction.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
                    layers.Add(layerRecord.Name);
                }
            }
            return layers;
        }


        /// <summary>
        /// Check if point is in/out poly
        /// </summary>
        public async void CheckPoint()
        {
            PromptEntityResult resEnt = Doc.Editor.GetEntity("Select polyline:");
            if (resEnt.Status != PromptStatus.OK)
                return;

            // The preview polyline is created once, before the loop, and its id is kept so each
            // later pick can rewrite the same entity instead of adding a new one.
            ObjectId polylineId = resEnt.ObjectId;
            ObjectId previewLineId;
            using (var tw = Doc.StartTransaction())
            {
                var previewPl = tw.CreateEntity<Polyline>();
                previewLineId = previewPl.Id;
            }


            // Repeats until the point prompt returns anything other than OK, such as Esc, so one
            // polyline can be tested against many points.
            while (true)
            {
                PromptPointResult res = Doc.Editor.GetPoint("Select point to check:");
                if (res.Status != PromptStatus.OK)
                {
                    break;
                }

                Point3d selectedPoint = res.Value;
                using (var tw = Doc.StartTransaction())
                using (PointLocationCheck pointCheck = new PointLocationCheck())
                {
                    Polyline pl = tw.GetObjectRead<Polyline>(polylineId);

                    // The result carries the test point and the closest point on the polyline as
                    // well as the inside flag; both points feed the preview below.
                    PointInsideCheckResult result = pointCheck.CheckIsInside(pl, selectedPoint);
                    if (result.IsInside)
                    {
                        Doc.Editor.WriteMessage("Inside\n");
                    }
                    else
                    {
                        Doc.Editor.WriteMessage("Outside\n");
                    }

                    //Display
                    var previewPl = tw.GetObjectWrite<Polyline>(previewLineId);
                    // Replaces all vertices with a two-point segment from the picked point, drawn
                    // 4 units wide at its start, to the closest point, so the user sees where the
                    // check measured.
                    previewPl.ReplacePoints(
                        new PolylineVertex<Point2d>(result.TestPoint.To2d(), globalWidth: 4.0),
                        new PolylineVertex<Point2d>(result.ClosestPoint.To2d()));
                }
            }
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("1234NASConnections")]
        public async void ConnectionsDisplayCommand()
        {

            // Let the user pick a file

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "XML files (.xml)|*.xml";
            dlg.CheckFileExists = true;


            // Comparing with DialogResult.OK yields a plain true or false, so only an explicit OK
            // continues.
            bool? userChosen = dlg.ShowDialog() == DialogResult.OK;

            if (userChosen != true)
            {
                Doc.Editor.WriteMessage("Canceled.\n");
                return;
            }


            String filePath = dlg.FileName;



            // Open the file

            LoadedNAS data;
            // One stream serves both the declaration read and the full parse, so it must stay open
            // until LoadNASData completes inside this block.
            using (var fileStream = System.IO.File.OpenRead(filePath))
            {
                //Read XML declaration
                var declaration = XMLDeclarationLoader.LoadDeclaration(fileStream);




                //Show declaration
                userChosen = Application.ShowModalWindow(new LoadSelectionController().CreateView(declaration));
                // Cancelling the selection view ends the command before any parsing.
                if (userChosen != true)
                {
                    Doc.Editor.WriteMessage("Canceled.\n");
                    return;
                }

                //Reset stream
                fileStream.Seek(0, System.IO.SeekOrigin.Begin);


                // The stream has been rewound to zero just above because LoadDeclaration already
                // read its beginning; LoadNASData needs the whole document.
                if (WriteLog) Doc.Editor.WriteMessage($"Starting NAS XML load...\n");
                data = await XMLLoader.LoadNASData(fileStream);
            }

            if (WriteLog) Doc.Editor.WriteMessage($"NAS loading finished.\n");

            LoadedNASConnectionChains connectionChains = new LoadedNASConnectionChains();
            // A failure while building the chains does not abort the command; the view model
            // receives null and the window still opens with the loaded data.
            try
            {
                connectionChains.Initialize(data);
            }
            catch
            {
                connectionChains = null;
            }

            var window = new NASConnectionView();
            var model = new NASConnectionViewModel(data, connectionChains);
            window.DataContext = model;
            // ShowDialog blocks until the user closes the window.
            window.ShowDialog();
        }


        public static void LoadParcelsCommand()
        {

            LoadParcels(Doc);
        }

        public async void LoadParcelsDebug()
        {
            // Runs the same load as LoadParcels but with debug drawing on; any exception is
            // swallowed without a log entry.
            NASTimeDiagnostics timer = new NASTimeDiagnostics();
            try
            {
                await loadParcelsInternal(timer, true);
            }
            catch
            {
            }
            finally
            {
                timer.Dispose();
            }
        }

        void MarkParcelFromTextCommand()
        {

            MarkParcelFromText(Doc);
        }

        public static async void LoadParcels(Document doc)
        {
            NASTimeDiagnostics timer = new NASTimeDiagnostics();
            try
            {
                // Errors from the dialog, parsing or drawing are written to the trace source, and
                // the log is flushed in every case.
                await loadParcelsInternal(timer);
            }
            catch (Exception ex)
            {
                MyLog.MyTraceSource.Error("Load NAS XML failed: " + ex);
            }
            finally
            {
                timer.Dispose();
                MyLog.MyTraceSource.Current.Flush();
            }
        }

        class NASTimeDiagnostics
        {
            /// <summary>
            /// Millisecond durations for each phase, filled in as the phase methods are called in
            /// order: Start, FinishedXMLLoad, FinishedDrawing, FinishedAll.
            /// </summary>
            public long DurationXMLLoad { get; set; }
            public long DurationDraw { get; set; }
            public long DurationTotal { get; set; }

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

            public void Start() => stopwatch.Restart();
            /// <summary>
            /// Each Finished method stores the elapsed time and restarts the stopwatch, so each
            /// phase is measured on its own.
            /// </summary>
            public void FinishedXMLLoad()
            {
                DurationXMLLoad = stopwatch.ElapsedMilliseconds;
                stopwatch.Restart();
            }
            public void FinishedDrawing()
            {
                DurationDraw = stopwatch.ElapsedMilliseconds;
                stopwatch.Restart();
            }
            public void FinishedAll()
            {
                stopwatch.Stop();
                // Total is the two stored phases plus the time since drawing ended; for example
                // 2500 ms load, 4000 ms draw and 300 ms afterwards give 6800 ms.
                DurationTotal = DurationXMLLoad + DurationDraw + stopwatch.ElapsedMilliseconds;
            }

            public override string ToString()
            {
                // Milliseconds are divided by 1000.0 so the text reports seconds, for example 2500
                // becomes 2.5.
                double xmlLoad = DurationXMLLoad / 1000.0;
                double draw = DurationDraw / 1000.0;
                double total = DurationTotal / 1000.0;

                return "Total: " + total.ToStringInvariant(1) + "s (xml load in: " + xmlLoad.ToStringInvariant(1) + ", draw in: " + draw.ToStringInvariant(1) + "s)";

            }

            public void Dispose()
            {
                stopwatch.Stop();
            }
        }


        /// <summary>
        /// Keeps the previous draw-all override so it can be restored on cancel and at the end; a
        /// declaration in the file turns the override on for this load.
        /// </summary>
        static async Task loadParcelsInternal(NASTimeDiagnostics timer, bool debug = false)
        {
            // Let the user pick a file

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "XML files (.xml)|*.xml";
            dlg.CheckFileExists = true;


            bool? userChosen = dlg.ShowDialog() == DialogResult.OK;

            if (userChosen != true)
            {
                Doc.Editor.WriteMessage("Canceled.\n");
                return;
            }


            String filePath = dlg.FileName;


            //Set an override settings
            bool currentDefinitionOverride = DrawingData.NASDefinitionManager.Instance.OverrideDrawAll;

            // Open the file

            LoadedNAS data;
            using (var fileStream = System.IO.File.OpenRead(filePath))
            {
                //Read XML declaration
                var declaration = XMLDeclarationLoader.LoadDeclaration(fileStream);

                //Set override draw all for drawing with given declaration
                DrawingData.NASDefinitionManager.Instance.SetOverrideDrawAll(declaration != null);


                //Show declaration
                userChosen = Application.ShowModalWindow(new LoadSelectionController().CreateView(declaration));
                // On cancel the override goes back to its earlier value before returning, so a
                // cancelled load leaves the definition manager as it was.
                if (userChosen != true)
                {
                    DrawingData.NASDefinitionManager.Instance.SetOverrideDrawAll(currentDefinitionOverride);
                    Doc.Editor.WriteMessage("Canceled.\n");
                    return;
                }

                //Reset stream
                timer.Start();
                // The timer starts here, after the modal view closes, so time the user spends in
                // the dialogs is not counted as load time.
                fileStream.Seek(0, System.IO.SeekOrigin.Begin);


                if (WriteLog) Doc.Editor.WriteMessage($"Starting NAS XML load...\n");
                data = await XMLLoader.LoadNASData(fileStream);
            }

            timer.FinishedXMLLoad();
            if (WriteLog) Doc.Editor.WriteMessage($"NAS loading finished.\n");


            //Error reporting
            List<ErrorNode> errors = data.Nodes.
                OfType<ErrorNode>().
                ToList();
            // Nodes that failed to parse remain in the result as ErrorNode items; their messages
            // are joined one per line and shown together, and drawing continues with the rest.
            if (errors.Any())
            {
                string errorText = string.Join("\r\n", errors.Select(x => x.ErrorMessage));
                Application.ShowModalWindow(new ShowErrors(errorText));
            }


            //Drawing data

            if (WriteLog) Doc.Editor.WriteMessage($"Start NAS drawing...\n");
            DrawingData.DrawService mgr = new DrawingData.DrawService();
            // LoadFrom receives the definition order from NASDefinitionManager, so which items are
            // drawn and in what sequence follows the current definitions and the override set
            // above.
            mgr.LoadFrom(data, DrawingData.NASDefinitionManager.Instance.Order);
            mgr.DrawData(Application.DocumentManager.MdiActiveDocument, debug);


            timer.FinishedDrawing();
            if (WriteLog) Doc.Editor.WriteMessage($"NAS draw finished.\n");
            // Zooming runs before the override reset and timer stop, so it is counted in the final
            // stopwatch interval.
            Doc.Editor.ZoomExtents();

            //Reset override
            DrawingData.NASDefinitionManager.Instance.SetOverrideDrawAll(currentDefinitionOverride);

            timer.FinishedAll();
            Doc.Editor.WriteMessage("\n" + timer.ToString());
            Doc.Editor.WriteMessage("\n" + $"Total items: {data.Nodes.Count}");
            // The one-second pause comes after FinishedAll, so it does not appear in the reported
            // times.
            await Task.Delay(1000);
            Doc.Editor.WriteMessage("\nOpened file: " + filePath + "\n");
        }


        public static void MarkParcelFromText(Document document)
        {
            // The manager is initialized once and reinitialized before every selection prompt,
            // then disposed after the loop.
            var selectionManager = new DisplaySelectionManager(Doc);
            selectionManager.Initialize();

            while (true)
            {
                selectionManager.Reinitialize();

                var selection = Doc.Editor.GetSelection();
                // Only Cancel ends the loop; other statuses, such as an empty selection, prompt
                // again.
                if (selection.Status == PromptStatus.Cancel)
                {
                    break;
                }
            }

            selectionManager.Dispose();
        }

        /// <summary>
        /// Loads default nas file - offsets to TALNORIO position in germany, and perform all operations - on nas and visit us text
        /// </summary>
        public static async void NASLoadDefault()
        {
            var doc = Doc;

            string umrechnerMap = $@"https://www.koordinaten-umrechner.de/decimal/50.076547,8.228545?karte=OpenStreetMap&zoom=18";
            string googleMap = $@"https://www.google.com/maps/@50.076547,8.228545,19z";

            // Adds a marker circle of diameter 1 and two MText labels around the anchor point
            // before the demo data is drawn.
            using (var tw = doc.StartTransaction())
            {
                var circle = tw.CreateEntity<Circle>();
                circle.Center = Position123CAD_UTM.GetAs3d();
                circle.Diameter = 1;

                //Product info
                var textInfo = tw.CreateEntity<MText>();
                textInfo.Contents = $"Alkis NAS: DEMO";
                textInfo.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.DarkRed);
                textInfo.TextHeight = 4;
                // The first label sits 1 unit right of the centre and one text height plus 1 above
                // it, 5 units with height 4, so it clears the circle.
                textInfo.Location = circle.Center.Add(new Vector3d(1, textInfo.TextHeight + 1, 0));

                //Add link and text that display on click
                var text = tw.CreateEntity<MText>();
                text.Contents = $"TALNORIO ingenieursoftware (UTM)";
                text.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
                text.TextHeight = 4;
                // The second label sits 1 unit right and 1 unit below the centre; the map address
                // is attached to it as a hyperlink.
                text.Location = circle.Center.Add(new Vector3d(1, -1, 0));

                //Add link
                var link = new HyperLink();
                link.Description = "TALNORIO on map (double click)";
                link.Name = umrechnerMap;
                text.Hyperlinks.Add(link);
            }

            //Load and draw nas
            var fileStream = GetTestFile();

            // The embedded file is used here instead of a file dialog; the selection view appears
            // only when a declaration is found, and the draw-all override is left unchanged.
            var declaration = XMLDeclarationLoader.LoadDeclaration(fileStream);
            if (declaration != null)
            {
                //Show selection declaration
                var res = Application.ShowModalWindow(new LoadSelectionController().CreateView(declaration));
                if (res != true)
                {
                    doc.Editor.WriteMessage("Canceled.\n");
                    return;
                }
            }


            // Rewinds after the declaration read so the full parse starts at the beginning of the
            // resource stream.
            fileStream.Seek(0, System.IO.SeekOrigin.Begin);
            var data = await XMLLoader.LoadNASData(fileStream);

            //Error reporting
            List<ErrorNode> errors = data.Nodes.
                OfType<ErrorNode>().
                ToList();
            if (errors.Any())
            {
                string errorText = string.Join("\r\n", errors.Select(x => x.ErrorMessage));
                Application.ShowModalWindow(new ShowErrors(errorText));
            }

            //Drawing data
            DrawingData.DrawService mgr = new DrawingData.DrawService();
            mgr.LoadFrom(data, DrawingData.NASDefinitionManager.Instance.Order);
            mgr.DrawData(Application.DocumentManager.MdiActiveDocument);

            Doc.Editor.ZoomExtents();
            // After the drawing and a one-second pause, the message and both map addresses are
            // printed to the command line.
            await Task.Delay(1000);

            //Text info
            string message = "Besuchen Sie uns auf der Karte";

            doc.Editor.WriteMessage(message + "\n");
            doc.Editor.WriteMessage(googleMap + "\n");
            doc.Editor.WriteMessage(umrechnerMap + "\n");
        }



        private static Stream GetTestFile()
        {
            try
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var filePath = $"_draviTix.Resources.Test_NAS.xml";

                // Looks up the embedded resource by its manifest name, which combines the default
                // namespace, folder and file name; a name that does not match returns null.
                return assembly.GetManifestResourceStream(filePath);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Use only once
        /// </summary>
        public static void OffsetNASFile()
        {
            //Read file
            var path = @"[your path]\NAS.xml";

            //Strings to find - and add offset after
            var findings = new List<string>()
            {
                "<gml:pos>",
                "<gml:posList>"
            };

            // The vector from the origin to the anchor point, so its X and Y equal the anchor's
            // coordinates.
            var offset = new Point2d().GetVectorTo(Position123CAD_UTM);


            var lines = System.IO.File.ReadAllLines(path);
            int changedLines = 0;
            for (int j = 0; j < lines.Length; j++)
            {
                var line = lines[j];

                //Find what we search
                foreach (var find in findings)
                {
                    // Only the first tag from the list that matches on a line is processed; the
                    // break below stops further searches on that line.
                    var index = line.IndexOf(find);
                    if (index > -1)
                    {
                        //Cut end of line
                        index += find.Length;
                        // The coordinate text is everything between the end of the opening tag and
                        // the next '<', normally the closing tag on the same line.
                        var index2 = line.IndexOf("<", index);
                        var len = index2 - index;
                        var points = line.Substring(index, len);

                        //Edit and write
                        bool res = AddOffset(offset, j, ref points);
                        if (res)
                        {
                            // The line is rebuilt from the unchanged prefix, the shifted
                            // coordinates and the unchanged suffix from the next tag onward; lines
                            // that fail to parse keep their original text.
                            lines[j] = line.Substring(0, index) + points + line.Substring(index2);
                            changedLines++;
                        }

                        break;
                    }
                }
            }

            // The whole file is overwritten in place with the edited lines.
            System.IO.File.WriteAllLines(path, lines);
        }



        static bool AddOffset(Vector2d offset, int lineIndex, ref string pointLine)
        {
            try
            {
                var splitted = pointLine.Split(' ');
                // Coordinates are read as X Y pairs, so an odd count is rejected before parsing.
                if (splitted.Length % 2 != 0)
                    throw new NotSupportedException("Odd number of coordinates.");


                // Parsing uses the invariant culture so a dot is always the decimal separator; an
                // empty entry from a double space makes parsing fail.
                var split = splitted.
                    Select(x => double.Parse(x.Trim(), System.Globalization.CultureInfo.InvariantCulture)).
                    ToArray();


                //X - even
                for (int i = 0; i < split.Length; i += 2)
                    split[i] += offset.X;

                //Y - odd
                for (int i = 1; i < split.Length; i += 2)
                    split[i] += offset.Y;

                // Each value is written with three decimals, for example "10 20" shifted by (100,
                // 200) becomes "110.000 220.000".
                pointLine = string.Join(" ", split.
                    Select(x => x.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture)).
                    ToArray());

                return true;
            }
            catch (Exception ex)
            {
                // On any failure the reference argument is not reassigned, so the caller keeps the
                // original text and only a debug message records the line index.
                System.Diagnostics.Debug.WriteLine($"Invalid points: {pointLine} on line {lineIndex}");
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
        }




        class GuideLineAdjust
        {
        }
    }

}
