/*
 * Builds the main sewage path of a network from a 3D polyline the user picks, then lets the user
 * attach side pipes to it. LoadMainPathElements runs Initialize, which asks for the shaft-point
 * layout, the main polyline and an optional terrain polyline, and whether points are chosen
 * manually or automatically. It then turns the loaded points into Shaft and Pipe elements stored
 * in MainElements. UseExistingMainPath instead takes the elements and shaft points from an
 * existing network and draws a new polyline through them. One of these two must run first, and
 * only once per instance, because GetConnectionPipes reads MainPathPolyline3d, MainPathType and
 * MainElements to place each connection.
 */
using BrameFen.CADModels.CADHelpers;
using CadPlugin.Common;
using KSopt.Exceptions;
using MyExceptions;
using NotSupportedException = MyExceptions.NotSupportedException;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using CadPlugin.RenlaTro.Calculations.Connections;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;


namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    /// <summary>
    /// ICreateMainPath implementation whose path type, points and elements are filled by one of the
    /// two loaders and then used by GetConnectionPipes.
    /// </summary>
    internal class MainPathWithArcs : ICreateMainPath
    {
        /// <summary>
        /// Document whose Editor runs every prompt and whose transactions read and write the
        /// polylines.
        /// </summary>
        Autodesk.AutoCAD.ApplicationServices.Document doc { get; }
        /// <summary>
        /// Main polyline id, set by Initialize or UseExistingMainPath. GetConnectionPipes compares
        /// each picked entity with it so the main pipe cannot be chosen as a connection.
        /// </summary>
        private ObjectId MainPathPolyline3d { get; set; }
        /// <summary>
        /// Shafts and pipes in order along the main path. MainPathType.GetElementIndex returns
        /// positions in this sequence, so its order must match the path type's layout.
        /// </summary>
        public IEnumerable<SewageElement> MainElements { get; private set; }

        /// <summary>
        /// Path type picked from the shaft-point layout. It maps a polyline parameter or vertex
        /// index to an index into MainElements.
        /// </summary>
        private IPathType MainPathType { get; set; }

        /// <summary>
        /// Kept so the finally block of GetConnectionPipes can delete the selection marker. It
        /// stays null after a cancelled Initialize or when UseExistingMainPath was used.
        /// </summary>
        private Initialization mainInitialization { get; set; }


        /// <summary>
        /// Set at the start of both loaders, so a second call throws even if the first one was
        /// cancelled.
        /// </summary>
        private bool mainPathSet = false;


        /// <summary>
        /// Collects the answers gathered in Initialize before the point selection is built.
        /// </summary>
        private class UserData
        {
            public NetworkShaftPoints Points { get; set; }
            public bool IsManual { get; set; }
            public ObjectId Poly3d { get; set; }
        }
        /// <summary>
        /// Pairs the chosen path type with the point-selection strategy that reads points for it.
        /// </summary>
        private class Initialization
        {
            public IPathType PathType { get; set; }
            public PointsSelection Selection { get; set; }
        }



        public MainPathWithArcs(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Shows the layout dialog modally. Closing it without OK throws UserCanceledException,
        /// which Initialize catches and turns into a null result.
        /// </summary>
        protected virtual NetworkShaftPoints GetUsedPoints()
        {
            var wpfForm = new ShaftPointWPF();
            wpfForm.ShowDialog();
            if (!wpfForm.CloseOk) throw new UserCanceledException("Cancel used points selection.");

            NetworkShaftPoints points;
            points = wpfForm.Points;
            return points;
        }

        /// <summary>
        /// Asks, in order, for the layout, the main polyline, an optional terrain polyline and,
        /// when needed, whether segments exist. It returns a path type with its selection, or null
        /// if any prompt is cancelled.
        /// </summary>
        private Initialization Initialize()
        {
            try
            {
                
                UserData userData = new UserData();
                NetworkShaftPoints shaftPoints = GetUsedPoints();

                IPathType pathType = null;
                // Maps the chosen layout to a path type. A value not listed here leaves pathType
                // null.
                switch (shaftPoints)
                {
                    case NetworkShaftPoints.SingleSMP:
                        pathType = new SMP();
                        break;
                    case NetworkShaftPoints.DoubleSMP:
                        pathType = new SMP2_SMP();
                        break;
                    case NetworkShaftPoints.RAP:
                        pathType = new RAP_RAP();
                        break;
                    case NetworkShaftPoints.DoubleSMP_RAP:
                        pathType = new RAP_SMP2_SMP_RAP();
                        break;
                    case NetworkShaftPoints.DoubleRAP_SMP:
                        pathType = new RAP_SMP_RAP();
                        break;
                    default:
                        break;
                }
                MainPathType = pathType;

                

                ObjectId poly3d = ObjectId.Null;
                ObjectId? terrainPoly3d = null;

                // Repeats until a polyline that is not already in a network is picked. A cancel at
                // either prompt throws and leaves the loop.
                bool isSelected = false;
                do
                {
                    PromptEntityOptions options = new PromptEntityOptions("Select main Polyline3d: ");
                    options.SetRejectMessage("Not a Polyline3d!");
                    options.AddAllowedClass(typeof(Polyline3d), true);
                    var res = doc.Editor.GetEntitySafe(options);
                    if (res.Status != PromptStatus.OK) throw new UserCanceledException("");

                    // A polyline already used by a network is refused, and continue prompts again.
                    if (EntityDataManager.DoesBelongToNetwork(doc, res.ObjectId))
                    {
                        doc.Editor.WriteMessage("Polyline already belongs to network! Select another one.");
                        continue;
                    }
                    isSelected = true;
                    poly3d = res.ObjectId;

                    // Reuses the same options, so the terrain pick must also be a Polyline3d.
                    // AllowNone lets Enter skip it with PromptStatus.None, leaving terrainPoly3d
                    // null.
                    options.Message = "Select terrain Polyline3d: ";
                    options.AllowNone = true;
                    res = doc.Editor.GetEntitySafe(options);
                    if (res.Status == PromptStatus.OK)
                        terrainPoly3d = res.ObjectId;
                    else if (res.Status != PromptStatus.None) throw new UserCanceledException("");

                    if (true)
                    {
                        using (var tw = doc.StartTransaction(true))
                        {
                            var poly = tw.GetObjectRead<Polyline3d>(poly3d);
                            var pts = poly.GetPoints(tw);
                            // Orients the path from high to low. Z going 100 → 98 is kept; 98 →
                            // 100 is reversed. The terrain polyline is reversed with it so both
                            // keep the same direction.
                            if (pts.First().Z < pts.Last().Z)
                            {
                                poly.UpgradeOpen();
                                CADPolylineHelper.ReplacePoints(poly, tw, Enumerable.Reverse(pts).ToArray());

                                if (terrainPoly3d != null && !terrainPoly3d.Value.IsNull)
                                {
                                    var terrain = tw.GetObjectWrite<Polyline3d>(terrainPoly3d.Value);
                                    CADPolylineHelper.ReplacePoints(terrain, tw, Enumerable.Reverse(terrain.GetPoints(tw)).ToArray());
                                }
                            }
                        }
                    }
                }
                while (!isSelected);


                bool isManualAssigned = false;
                using (var tw = doc.StartTransaction())
                {
                    var poly = tw.GetObjectRead<Polyline3d>(poly3d);
                    var pts = poly.GetPoints(tw);

                    // When the polyline has exactly the path type's minimum point count, the
                    // segment question is skipped and automatic selection is used.
                    if (pts.Count() == MainPathType.MinimumPointsCount)
                        isManualAssigned = true;

                    tw.Commit();
                }

                if (!isManualAssigned)
                {
                    // Yes/No prompt that defaults to No. Yes leads to ManualSelection, anything
                    // else to AutoSelection.
                    PromptKeywordOptions options1 = new PromptKeywordOptions("Segments exist (LHP or KMP points)? ");
                    options1.Keywords.Add("Yes");
                    options1.Keywords.Add("No");
                    options1.Keywords.Default = options1.Keywords[1].DisplayName;
                    options1.AllowArbitraryInput = false;
                    options1.AllowNone = false;

                    PromptResult promptResult = doc.Editor.GetKeywords(options1);
                    if (promptResult.Status != PromptStatus.OK) throw new UserCanceledException("");
                    // The keyword is compared in lower case, so the case of the typed answer does
                    // not matter.
                    userData.IsManual = promptResult.StringResult.ToLower() == "yes";
                }
                else
                    userData.IsManual = false;

                userData.Points = shaftPoints;
                userData.Poly3d = poly3d;
                MainPathPolyline3d = poly3d;


                PointsSelection pointsSelection;

                // Both selection kinds get the same polyline, path type and optional terrain. Only
                // the way points are assigned differs.
                if (userData.IsManual)
                    pointsSelection = new ManualSelection(doc, userData.Poly3d, pathType, terrainPoly3d);
                else
                    pointsSelection = new AutoSelection(doc, userData.Poly3d, pathType, terrainPoly3d);

                var initialization = new Initialization()
                {
                    PathType = pathType,
                    Selection = pointsSelection
                };

                // The Selection here later reads points through GetPoints and owns the marker that
                // GetConnectionPipes deletes.
                return initialization;
            }
            catch (UserCanceledException)
            { }

            // Reached only after a UserCanceledException. Other exceptions propagate to the
            // caller.
            return null;
        }

        /// <summary>
        /// Iterator, so no prompt runs until the result is enumerated. Each valid pick yields one
        /// ConnectionPipeData and Enter ends the sequence. A cancelled prompt or selection yields a
        /// single null and then stops, so consumers must handle a null item. Needs a loaded main
        /// path.
        /// </summary>
        public IEnumerable<ConnectionPipeData> GetConnectionPipes()
        {
            try
            {
                // Marks the main polyline while picking. Each accepted polyline is added as an
                // input or a connection.
                using (var marker = new SelectionMarker(doc, MainPathPolyline3d))
                {
                    List<ConnectionPipeData> connections = new List<ConnectionPipeData>();

                    // Path type used to read the points of each connection polyline.
                    IPathType pathtype = new ConnectionAP();
                    // Ids already accepted. A polyline picked twice is refused.
                    var connectionPipesId = new HashSet<ObjectId>();

                    // Counts used only in the status message after each pick.
                    int connectionPipesCounter = 0;
                    int inputPipesCounter = 0;

                    while (true)
                    {
                        PromptEntityOptions opt = new PromptEntityOptions("Select connection pipe (press Enter to continue):");
                        opt.AllowNone = true;
                        opt.SetRejectMessage("Not a 3d Polyline!");
                        opt.AddAllowedClass(typeof(Polyline3d), true);

                        var res = doc.Editor.GetEntitySafe(opt);
                        if (res.Status == PromptStatus.None)
                        {
                            break;
                        }
                        if (res.Status != PromptStatus.OK) { yield return null; yield break; }

                        if (MainPathPolyline3d == res.ObjectId)
                        {
                            doc.Editor.WriteMessage("\nMain pipe can't be selected!!\n");
                            continue;
                        }
                        else if (connectionPipesId.Contains(res.ObjectId))
                        {
                            doc.Editor.WriteMessage("\nPolyline has already been selected!\n");
                            continue;
                        }
                        else // Valid pipe
                        {
                            connectionPipesId.Add(res.ObjectId);
                            ObjectId connPoly3dId = res.ObjectId;

                            double connectionParameter = 0;
                            using (var tw = doc.StartTransaction(false))
                            {
                                var pl = tw.GetObjectRead<Polyline3d>(connPoly3dId);
                                var mainPl = tw.GetObjectRead<Polyline3d>(MainPathPolyline3d);
                                var mainPoints = mainPl.GetPoints(tw);
                                int shaftIndex = 0;
                                // Tries four cases in order: the end lies on the main polyline;
                                // the start lies on it; the end matches a main shaft vertex in
                                // plan; the start matches one. A start match first reverses the
                                // polyline. With no match the user picks again.
                                if (mainPl.IsPointOnPolyline(pl.EndPoint))
                                {
                                    connectionParameter = mainPl.GetParameterAtPoint(pl.EndPoint);
                                }
                                else if (mainPl.IsPointOnPolyline(pl.StartPoint))
                                {
                                    // Reversing makes the connection always end at the main path.
                                    // The later code relies on EndPoint and EndParam being the
                                    // joining end.
                                    pl.UpgradeOpen();
                                    var pts = pl.GetPoints(tw);
                                    CADPolylineHelper.ReplacePoints(pl, tw, Enumerable.Reverse(pts).ToArray());

                                    connectionParameter = mainPl.GetParameterAtPoint(pl.EndPoint);
                                }
                                else if ((shaftIndex = findShaftIndex(pl.EndPoint, mainPoints)) != -1)
                                {
                                    // A vertex index works as a parameter: on a polyline, vertex i
                                    // has parameter i, so both cases feed GetElementIndex the same
                                    // way.
                                    connectionParameter = shaftIndex;
                                }
                                else if ((shaftIndex = findShaftIndex(pl.StartPoint, mainPoints)) != -1)
                                {
                                    pl.UpgradeOpen();
                                    var pts = pl.GetPoints(tw);
                                    CADPolylineHelper.ReplacePoints(pl, tw, Enumerable.Reverse(pts).ToArray());

                                    connectionParameter = shaftIndex;
                                }
                                else
                                {
                                    doc.Editor.WriteMessage($"\nConnection point is not on main polyline!\n");
                                    continue;
                                }
                                tw.Commit();
                            }

                            PointsSelection selection = new ConnectionManualSelection(doc, connPoly3dId, pathtype);
                            // Turns the parameter into the main element the connection joins. This
                            // is either a whole vertex index or a fractional parameter along a
                            // segment.
                            int elementIndex = MainPathType.GetElementIndex(connectionParameter);
                            var element = MainElements.ElementAt(elementIndex);

                            // Exactly one of these is non-null when the element is a Shaft or a
                            // Pipe. That decides which branch below builds the position.
                            Shaft shaft = element as Shaft;
                            Pipe pipe = element as Pipe;

                            IEnumerable<ILoadedPoints> loadedPoints = selection.GetPoints();
                            // Null: the point selection was cancelled, which ends the picking as above.
                            if (loadedPoints == null) { yield return null; yield break; }
                            // Exactly two loaded points are required. createForConnection then
                            // gives the start shaft first and the pipe last, which the casts below
                            // depend on.
                            if (loadedPoints.Count() != 2) throw new PathException("Connection must have 2 points.");
                            IEnumerable<SewageElement> elements = createForConnection(loadedPoints, element);
                            Pipe connectionPipe = (Pipe)elements.Last();

                            ConnectionPipeData cpd;
                            using (var tw = doc.StartTransaction(false))
                            {
                                var pl3d = tw.GetObjectRead<Polyline3d>(MainPathPolyline3d);
                                var connPl3d = tw.GetObjectRead<Polyline3d>(connPoly3dId);

                                double param = pl3d.EndParam;
                                ConnectionPosition pos = new ConnectionPosition();

                                Vector3d connectionPipeVector;
                                // Shaft joint: the last connection vertex is moved to the shaft's
                                // CenterSMP, so the pipe ends at the shaft centre. Distance2d
                                // stores the Z difference of the old end, e.g. end Z 101.2 minus
                                // centre Z 100.5 gives 0.7.
                                if (shaft != null)
                                {
                                    var points = connPl3d.GetPoints(tw).ToList();
                                    double distance = points.Last().Z - shaft.CenterSMP.Z;
                                    points.RemoveAt(points.Count - 1);
                                    points.Add(shaft.CenterSMP.ToCADPoint());

                                    connPl3d.UpgradeOpen();
                                    CADPolylineHelper.ReplacePoints(connPl3d, tw, points.ToArray());

                                    // Approximates the direction of the last segment using a point
                                    // 0.01 parameter units before the end.
                                    Point3d p1 = connPl3d.GetPointAtParameter(connPl3d.EndParam - 0.01);
                                    Point3d p2 = connPl3d.EndPoint;
                                    bool moveToSMP = connectionParameter - Math.Truncate(connectionParameter) > 0.01;
                                    bool markedAssigned = false;
                                    connectionPipeVector = p1.GetVectorTo(p2);

                                    // Recorded as an input pipe both in the marker and in the
                                    // counter.
                                    marker.AddInput(connPoly3dId);
                                    inputPipesCounter++;

                                    pos.Distance2d = distance;

                                    // The inflow angle comes from the direction of the incoming
                                    // pipe alone.
                                    var angle = PipeConnectionCalculation.GetInputShaftAngleDeg(connectionPipeVector.FromCADVector());
                                    pos.AngleDeg = angle;
                                }
                                // main pipe is Pipe
                                else if (pipe != null)
                                {
                                    connectionPipeVector = connPl3d.GetPointAtParameter(connPl3d.EndParam - 0.01)
                                        .GetVectorTo(connPl3d.GetPointAtParameter(connPl3d.EndParam));

                                    marker.AddConnection(connPoly3dId);
                                    connectionPipesCounter++;

                                    // Pipe joint: the pipe start is projected onto the main
                                    // polyline. The position is the length along the polyline from
                                    // there to the connection end, e.g. 15.5 − 12.0 = 3.5.
                                    Point3d pipeStartFixed = pl3d.GetClosestPointTo(pipe.Start.ToCADPoint(), false);
                                    var distP1 = pl3d.GetDistAtPoint(pipeStartFixed);
                                    var distP2 = pl3d.GetDistAtPoint(connPl3d.EndPoint);
                                    var distance = distP2 - distP1;
                                    pos.Distance2d = distance;

                                    // The main path direction just before the joint is taken over
                                    // a 0.01 length. The angle is measured between that direction
                                    // and the connection's direction.
                                    Point3d p1 = pl3d.GetPointAtDist(distP2 - 0.01);
                                    Point3d p2 = pl3d.GetPointAtDist(distP2);
                                    Vector3d pipeVector = p1.GetVectorTo(p2);
                                    double angle = PipeConnectionCalculation.GetConnectionPipeAngleDeg(pipeVector.FromCADVector(), connectionPipeVector.FromCADVector());
                                    pos.AngleDeg = angle;
                                }
                                // StartShaft and ConnectionPipe come from the first and last built
                                // elements. A different order from createForConnection would make
                                // these casts throw.
                                cpd = new ConnectionPipeData()
                                {
                                    MainElement = element,
                                    StartShaft = (Shaft)elements.First(),
                                    ConnectionPipe = (Pipe)elements.Last(),
                                    Position = pos
                                };
                                // Committing keeps the moved end vertex from the shaft branch.
                                tw.Commit();
                            }
                            doc.Editor.WriteMessage($"\nPipe selected!\n Connection pipes:{connectionPipesCounter}  Input pipes:{inputPipesCounter}\n");
                            // Runs after the commit. The next prompt appears only when the
                            // consumer asks for the next item.
                            yield return cpd;
                        }
                    }
                }
            }
            finally
            {
                // Runs when enumeration ends or when the consumer disposes the enumerator early.
                // Nothing is deleted if Initialize never produced a selection.
                mainInitialization?.Selection.DeleteMarker();
            }
        }

        /// <summary>
        /// Returns the index of the first main vertex within 0.00001 of pt in plan, but only if
        /// that vertex maps to a Shaft. If the first match maps to a pipe, the search stops and
        /// returns -1 without checking later vertices.
        /// </summary>
        int findShaftIndex(Point3d pt, IEnumerable<Point3d> points)
        {
            var pt2d = pt.GetAs2d();
            int count = points.Count();
            for (int i = 0; i < count; i++)
            {
                var currentPoint = points.ElementAt(i);
                var cpt2d = currentPoint.GetAs2d();
                var dist = cpt2d.GetDistanceTo(pt2d);
                if (Math.Abs(dist) < 0.00001)
                {

                    int elementIdx = MainPathType.GetElementIndex(i);
                    SewageElement element = MainElements.ElementAt(elementIdx);
                    if (element is Shaft)
                        return i;
                    break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds elements in the same order as the loaded points. A fake shaft becomes a
        /// ConnectionStartShaft, a shaft becomes a Shaft and a pipe becomes a Pipe. Other point
        /// types add nothing. The fake-shaft test comes first, so it wins over the others.
        /// </summary>
        IEnumerable<SewageElement> createForConnection(IEnumerable<ILoadedPoints> pts,
            SewageElement mainPathElement)
        {
            ILoadedPoints[] loadedPoints = pts.ToArray();
            List<SewageElement> elements = new List<SewageElement>();
            int pipeCounter = 1;
            for (int i = 1, count = 0; count < loadedPoints.Length; count++)
            {
                ILoadedPoints lp = loadedPoints[count];
                ShaftLoadedPoints shaftLp = lp as ShaftLoadedPoints;
                PipeLoadedPoints pipeLp = lp as PipeLoadedPoints;
                var fakeShaftLp = lp as FakeShaftLoadedPoints;

                if (fakeShaftLp != null)
                {
                    var fs = new ConnectionStartShaft();
                    fs.CenterSMP = fakeShaftLp.OutRAP.FromCADPoint();
                    fs.PipeOutHeight = fakeShaftLp.OutRAP.Z;
                    // The start shaft has a fixed depth of 1. CenterDMP is CenterSMP raised by it,
                    // e.g. OutRAP Z 99 gives CenterSMP Z 99 and CenterDMP Z 100.
                    fs.TotalDepth = 1;
                    fs.CenterDMP = fs.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, fs.TotalDepth));
                    elements.Add(fs);
                }
                else if (shaftLp != null)
                {
                    Shaft shaft = new Shaft();
                    SetConnectionShaftSewageElement(shaftLp, shaft);
                    elements.Add(shaft);
                }
                else if (pipeLp != null)
                {
                    Pipe pipe = new Pipe();
                    SetConnectionPipeSewageElement(pipeLp, pipe);
                    elements.Add(pipe);
                }
            }
            return elements;
        }

        /// <summary>
        /// Rebuilds the main path from a network. The elements come from the network, and a new
        /// polyline is drawn through its shaft points in the DoubleRAP_SMP layout. The same points
        /// set up a RAP_SMP_RAP path type, which then assigns them automatically.
        /// mainInitialization stays null here.
        /// </summary>
        public void UseExistingMainPath(SewageNetwork network)
        {
            if (mainPathSet) throw new NotSupportedException("Main path already set");
            mainPathSet = true;

            this.MainElements = network.GetMainPathElements();

            var points = network.GetShaftPoints(NetworkShaftPoints.DoubleRAP_SMP);

            using (var tw = doc.StartTransaction(true))
            {
                var poly = tw.CreateEntity<Polyline3d>();
                poly.AddPoints(points.Select(x => x.ToCADPoint()).ToArray());
                this.MainPathPolyline3d = poly.Id;
            }

            this.MainPathType = new RAP_SMP_RAP();
            // The path type gets the same point list as the polyline, so vertex indices and
            // element indices agree.
            MainPathType.InitializePoints(points.Select(x => x.ToCADPoint()).ToList());
            MainPathType.AutoAssign();
        }

        /// <summary>
        /// Runs Initialize and turns the loaded points into main elements. On cancel, or when no
        /// points are loaded, it returns quietly and leaves MainElements unset. The guard still
        /// blocks any further load.
        /// </summary>
        public void LoadMainPathElements()
        {
            if (mainPathSet) throw new NotSupportedException("Main path already set");
            mainPathSet = true;


            mainInitialization = Initialize();
            if (mainInitialization == null) return;
            var points = mainInitialization.Selection.GetPoints();
            if (points == null || points.Count()==0) return;

            // Keeps the selection marker after this method, so GetConnectionPipes can use it and
            // delete it in its finally block.
            mainInitialization.Selection.ManuallyDeleteMarker = true;
                
            ILoadedPoints[] loadedPoints = points.ToArray();
            List<SewageElement> elements = new List<SewageElement>();
            int pipeCounter = 1;
            // Loaded points that are neither shaft nor pipe are skipped, so MainElements may be
            // shorter than the loaded list.
            for (int i = 1, count = 0; count < loadedPoints.Length; count++)
            {
                ILoadedPoints lp = loadedPoints[count];
                ShaftLoadedPoints shaftLp = lp as ShaftLoadedPoints;
                PipeLoadedPoints pipeLp = lp as PipeLoadedPoints;

                if (shaftLp != null)
                {
                    var shaft = new Shaft();
                    SetShaftSewageElement(shaftLp, shaft);
                    elements.Add(shaft);
                }
                else if (pipeLp != null)
                {
                    var pipe = new Pipe();
                    SetPipeSewageElement(pipeLp, pipe);
                    elements.Add(pipe);
                }
            }

            this.MainElements = elements;
        }

        /// <summary>
        /// Fills a connection shaft. SMP is required. Inflow height comes from SMP2 Z, or SMP Z if
        /// SMP2 is missing, and the default diameter is used. With InRAP, the heights come from
        /// InRAP and OutRAP, and the diameter is twice the plan distance from InRAP to SMP, e.g.
        /// 0.5 gives 1.0.
        /// </summary>
        internal static void SetConnectionShaftSewageElement(ShaftLoadedPoints lsp, Shaft s)
        {
            Point3d smp;
            if (lsp.SMP.HasValue)
                smp = lsp.SMP.Value;
            else
                throw new NotSupportedException("SMP point must exist at this place.");

            s.CenterSMP = smp.FromCADPoint();
            s.PipeInHeight = lsp.SMP2.HasValue ? lsp.SMP2.Value.Z : smp.Z;
            s.PipeOutHeight = s.CenterSMP.Z;
            s.Diameter = KsoptDefaults.Current.ShaftDiameter;
            if (lsp.InRAP.HasValue)
            {
                s.PipeInHeight = lsp.InRAP.Value.Z;
                s.PipeOutHeight = lsp.OutRAP.Value.Z;
                double radius = lsp.InRAP.Value.GetWithHeight(0).GetVectorTo(lsp.SMP.Value.GetWithHeight(0)).Length;
                s.Diameter = radius * 2;
            }
            // The cover is 0.6 of the diameter, e.g. 1.0 gives 0.6.
            s.DiameterCover = 0.6 * s.Diameter;
            // Depth uses a 0.5 margin, e.g. PipeInHeight 100.3, SMP Z 100.0 and ConeDepth 0.2 give
            // 1.0. The main-shaft variant adds 1 instead.
            s.TotalDepth = s.PipeInHeight - s.CenterSMP.Z + 0.5 + s.ConeDepth;
            s.CenterDMP = smp.Add(new Vector3d(0, 0, s.TotalDepth)).FromCADPoint();
        }

        /// <summary>
        /// Gives the pipe the default connection diameter. Each loaded segment is copied, and a
        /// segment with a Middle point becomes an arc through it.
        /// </summary>
        internal static void SetConnectionPipeSewageElement(PipeLoadedPoints plp, Pipe p)
        {
            p.Diameter = KsoptDefaults.Current.ConnectionPipeDiameter;
            var segments = plp.Segments.Select(sg =>
            {
                var segment = new PipeSegment();
                segment.Start = sg.Start.FromCADPoint();
                segment.End = sg.End.FromCADPoint();
                if (sg.Middle.HasValue)
                    segment.SetArcPoint(sg.Middle.Value.FromCADPoint());
                return segment;
            });
            p.AddPipeSegment(segments.ToArray());
        }

        /// <summary>
        /// Same shaft rules as the connection variant, except that depth and CenterDMP come from a
        /// loaded DMP when there is one.
        /// </summary>
        internal static void SetShaftSewageElement(ShaftLoadedPoints lsp, Shaft s)
        {
            Point3d smp;
            if (lsp.SMP.HasValue)
                smp = lsp.SMP.Value;
            else
                throw new NotSupportedException("SMP point must exist at this place.");

            s.CenterSMP = smp.FromCADPoint();
            s.PipeInHeight = lsp.SMP2.HasValue ? lsp.SMP2.Value.Z : smp.Z;
            s.PipeOutHeight = s.CenterSMP.Z;
            s.Diameter = KsoptDefaults.Current.ShaftDiameter;
            if (lsp.InRAP.HasValue)
            {
                s.PipeInHeight = lsp.InRAP.Value.Z;
                s.PipeOutHeight = lsp.OutRAP.Value.Z;
                double radius = lsp.InRAP.Value.GetWithHeight(0).GetVectorTo(lsp.SMP.Value.GetWithHeight(0)).Length;
                s.Diameter = radius * 2;
            }
            s.DiameterCover = 0.6 * s.Diameter;

            double depth;
            // With DMP, depth is DMP Z minus SMP Z, e.g. 102.0 − 100.0 = 2.0. Without it, depth is
            // PipeInHeight − SMP Z + 1 + ConeDepth.
            if (lsp.DMP.HasValue)
                depth = lsp.DMP.Value.Z - s.CenterSMP.Z;
            else
                depth = s.PipeInHeight - s.CenterSMP.Z + 1 + s.ConeDepth;

            if (lsp.DMP.HasValue)
                s.CenterDMP = lsp.DMP.Value.FromCADPoint();
            else
                s.CenterDMP = smp.Add(new Vector3d(0, 0, depth)).FromCADPoint();
            s.TotalDepth = depth;
        }

        /// <summary>
        /// Main-path pipe: same segment copy as the connection pipe, but with the default main pipe
        /// diameter.
        /// </summary>
        internal static void SetPipeSewageElement(PipeLoadedPoints plp, Pipe p)
        {
            p.Diameter = KsoptDefaults.Current.PipeDiameter;
            var segments = plp.Segments.Select(sg =>
            {
                var segment = new PipeSegment();
                segment.Start = sg.Start.FromCADPoint();
                segment.End = sg.End.FromCADPoint();
                if (sg.Middle.HasValue)
                    segment.SetArcPoint(sg.Middle.Value.FromCADPoint());
                return segment;
            });
            p.AddPipeSegment(segments.ToArray());
        }
    }
}
