/*
 * Builds sewage networks from a main path supplied by an ICreateMainPath and edits existing ones.
 * CreateNewNetwork checks that the path alternates shafts and pipes and registers a new
 * SewageNetwork with the drawing-data manager. It then names the main elements, attaches the
 * manager's connection pipes, recalculates and saves. The remaining public methods insert, move,
 * split or delete shafts and pipes, or add connections, by delegating to SewageNetwork. Only some
 * of them save or redraw through dwgData. Recalculation errors are logged rather than thrown, so
 * the network is still saved.
 */
using KSopt;
using KSopt.Exceptions;
using MyLog;
using MyUtilities.Geometry;
using BrameFen.CADModels;
using BrameFen.CADModels.MainPathCreator;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews;
using Ninject;
using SewageUtilities.Helpers;
using SharedUtilities;
using CadPlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BrameFen.Controllers
{
    public class NetworkController
    {
        /// <summary>
        /// Drawing-data manager used for the first save of a new network, for saving after edits,
        /// and for the redraw in DeleteConnection.
        /// </summary>
        IDwgDataManager dwgData;
        public CadPlugin.RenlaTro.Calculations.PathCalculation PathCalculator { get; }

        public NetworkController(IDwgDataManager mgr, CadPlugin.RenlaTro.Calculations.PathCalculation calculation)
        {
            this.dwgData = mgr;
            this.PathCalculator = calculation;
        }

        /// <summary>
        /// Returns null when the loaded main path is null, or when loading throws PathException or
        /// PathPointsCountException (after showing an error box). Other exceptions and a badly
        /// ordered path propagate to the caller.
        /// </summary>
        public SewageNetwork CreateNewNetwork(ICreateMainPath pathManager)
        {
            IEnumerable<SewageElement> mainPath = null;
            try {
                pathManager.LoadMainPathElements();
                mainPath = pathManager.MainElements;
                if (mainPath == null)
                    return null;
            } catch (Exception ex) when(ex is PathException || ex is PathPointsCountException) {
                var msg = "Path is invalid (there are no points, or number of points does not match selected type";
                MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            // An empty path passes the check below, and a network with no main elements is still
            // created. Shaft, Pipe, Shaft (3 elements) passes, while any even count such as 4
            // fails.
            var main = mainPath.ToArray();
            // The path must alternate Shaft, Pipe, ..., Shaft, so it is checked before the network
            // is added to the drawing.
            if (main.Length > 0 && (main.Length % 2 == 0 || main.Where((x, idx) => idx % 2 == 0 ? !(x is Shaft) : !(x is Pipe)).Any()))
                throw new PathException("Path format must be: Shaft-[Pipe-[Shaft-Pipe]...]-Shaft", null);

            var sn = new SewageNetwork();
            // The name is built from sn.Id only after the network has been added to the drawing
            // data.
            dwgData.AddAndSaveNewNetwork(sn);
            sn.Name = "Network " + sn.Id;

            // Shafts are numbered from 1, and each pipe takes the number of the shaft before it,
            // giving Shaft 1, Pipe 1, Shaft 2, Pipe 2, Shaft 3.
            var pipeNo = -1;
            for(int i = 0; i<main.Length; i++) {
                if(i == 0) {
                    var shaft = main[i];
                    sn.TrySetStartShaft((Shaft)shaft);
                    pipeNo = 1;
                    shaft.Name = $"Shaft {pipeNo}";
                } else {
                    // Each later step consumes a pipe and the shaft after it, so a shaft must
                    // follow the pipe at index i.
                    if (!(i + 1 < main.Length)) {
                        throw new PathException("Path format must be: Shaft-[Pipe-[Shaft-Pipe]...]-Shaft", null);
                    }
                    // The i++ here consumes the pipe, and the loop increment then moves past the
                    // shaft. With 5 elements, the else branch runs for i = 1 and i = 3.
                    var pipe = (Pipe)main[i++];
                    var shaft = (Shaft)main[i];
                    sn.InsertAfterEndShaft(pipe, shaft);
                    pipe.Name = $"Pipe {pipeNo}";
                    shaft.Name = $"Shaft {++pipeNo}";
                }
            }
            // Connections are attached after the main path exists, because they reference pipes
            // and shafts already in sn.
            createConnections(pathManager, sn);
            // On failure only the network id is logged and the exception itself is dropped. The
            // network is still saved and returned. The success log calls mainPath.Count(), which
            // enumerates the manager's sequence again.
            try {
                PathCalculator.Recalculation(sn);
                // creating logging string
                MyTraceSource.Information(
                    $"Created network: \"{sn.Name}\" with id {sn.Id} and {mainPath.Count()} elements");
            }
            catch (Exception e) {
                var sb = new StringBuilder();
                sb.AppendLine($"Problems with recalculation of new SewageNetwork({sn.Id})");
                MyTraceSource.Error(sb.ToString());
            }
            dwgData.SaveNetwork(sn);
            return sn;
        }

        /// <summary>
        /// Attaches the manager's connection pipes to an existing network, then recalculates and
        /// saves it in the same order as CreateNewNetwork.
        /// </summary>
        public void CreateConnections(ICreateMainPath pathManager, SewageNetwork sn) {
            createConnections(pathManager, sn);
            try {
                PathCalculator.Recalculation(sn);
            } catch (Exception e) {
                var sb = new StringBuilder();
                sb.AppendLine($"Problems with recalculation of new SewageNetwork({sn.Id})");
                MyTraceSource.Error(sb.ToString());
            }
            dwgData.SaveNetwork(sn);
        }

        /// <summary>
        /// A null item from GetConnectionPipes ends the whole method, so later items are skipped.
        /// For each item the starting number is the count of pipes already joined at that spot. For
        /// a main pipe this is the input pipes of its start shaft plus the pipe's own connection
        /// pipes. For a shaft it is the shaft's input pipes plus the connection pipes of its output
        /// pipe.
        /// </summary>
        private void createConnections(ICreateMainPath pathManager, SewageNetwork sn)
        {
            int connectionsCount;
            foreach(var data in pathManager.GetConnectionPipes()) {
                try {
                    if (data == null)
                        return;
                } catch(KsoptBaseException e) when(e is PathException || e is PathPointsCountException) { }
                var mainElement = data.MainElement;
                // Connection start shafts get an "F" in their name, e.g. "<ShaftNamePrefix> F 3".
                // Other start shafts get an empty part, which leaves two spaces between prefix and
                // number.
                var prefix = data.StartShaft is ConnectionStartShaft ? "F" : "";
                var connMainPipe = mainElement as Pipe;
                var connMainShaft = mainElement as Shaft;
                if (connMainPipe != null) {
                    var shaft = sn.GetStartShaft(connMainPipe);
                    connectionsCount = sn.GetInputPipes(shaft).Count();
                    connectionsCount += sn.GetConnectionPipes(connMainPipe).Count();
                    // The connection pipe is raised by half the main pipe's diameter before it is
                    // attached. A diameter of 0.3 lifts it by 0.15.
                    data.ConnectionPipe.Translate(new Vector3d(0, 0, connMainPipe.Diameter / 2));
                    sn.AddConnectionPipe(data.ConnectionPipe, connMainPipe, data.Position, data.StartShaft);
                    data.ConnectionPipe.Name = $"{KsoptDefaults.Current.PipeConnectionPrefix} {connectionsCount}";
                 
                    // The angle update looks the pipe up by id in sn, so it must run after
                    // AddConnectionPipe.
                    DI.Get<ConnectionPositionController>().UpdateAngleConnectionPipe(sn, data.ConnectionPipe.Id);
                }
                else if (connMainShaft != null) {
                    connectionsCount = sn.GetInputPipes(connMainShaft).Count();
                    var output = sn.GetOutputPipe(connMainShaft);
                    if (output != null)
                        connectionsCount += sn.GetConnectionPipes(output).Count();
                    sn.AddInputPipe(data.ConnectionPipe, connMainShaft, data.Position, data.StartShaft);
                    data.ConnectionPipe.Name = $"{KsoptDefaults.Current.PipeConnectionPrefix} {connectionsCount}";
                    DI.Get<ConnectionPositionController>().UpdateAngleInputPipe(sn, data.ConnectionPipe.Id);
                }
                else {
                    // A main element that is neither pipe nor shaft aborts the loop. Connections
                    // added earlier stay in the network.
                    throw new NotSupportedException();
                }

                // Raises the number until the pipe name is unused in sn. If "<prefix> 2" exists,
                // "<prefix> 3" is tried. The final number names both the pipe and its start shaft.
                while (true) {
                    var name = $"{KsoptDefaults.Current.PipeConnectionPrefix} {connectionsCount}";
                    if (sn.NameExists(name)) {
                        connectionsCount++;
                    }
                    else {
                        data.ConnectionPipe.Name = name;
                        data.StartShaft.Name = $"{KsoptDefaults.Current.ShaftNamePrefix} {prefix} {connectionsCount}";
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// The id overloads resolve the element and throw SewageNetworkException when it is absent.
        /// The element overloads only delegate to the network, without saving or redrawing.
        /// </summary>
        public void AddConnectionPipe(Pipe connectionPipe, int mainPipeId, SewageNetwork network)
        {
            var mainPipe = network.GetPipe(mainPipeId);
            if (mainPipe != null)
                AddConnectionPipe(connectionPipe, mainPipe, network);
            else
                throw new SewageNetworkException($"Main pipe with id {mainPipeId} doesn't exist in network {network.Id} !");
        }

        public void AddConnectionPipe(Pipe connectionPipe, Pipe mainPipe, SewageNetwork network)
        {
            network.AddConnectionPipe(connectionPipe, mainPipe);
        }

        public void AddInputPipe(Pipe inputPipe, int shaftId, SewageNetwork network)
        {
            var mainShaft = network.GetShaft(shaftId);
            if (mainShaft != null)
                AddInputPipe(inputPipe, mainShaft, network);
            else
                throw new SewageNetworkException($"Main shaft with id {shaftId} doesn't exist in network {network.Id} !");
        }

        public void AddInputPipe(Pipe inputPipe, Shaft shaft, SewageNetwork network)
        {
            network.AddInputPipe(inputPipe, shaft);
        }
        

        /// <summary>
        /// The drawing is redrawn from the changed network before that network is saved.
        /// </summary>
        public void DeleteConnection(Pipe conn, SewageNetwork network)
        {
            network.DeleteConnectionPipe(conn);
            dwgData.RedrawAll(network);
            dwgData.SaveNetwork(network);
        }

        /// <summary>
        /// Builds a one-segment pipe between two shafts. Its end points are computed by
        /// AdjustPipePointsToShafts from the shafts' 2D centres and diameters, the start shaft's
        /// PipeOutHeight and the end shaft's PipeInHeight.
        /// </summary>
        private Pipe CreateDefaultPipe(SewageNetwork network, Shaft startShaft, Shaft endShaft)
        {
            var defaultPipe = new Pipe();

            Point3d newStartMdmPoint = default(Point3d), newEndMdmPoint = default(Point3d);
            CadPlugin.SewageHelpers.PipeHelper.AdjustPipePointsToShafts(
                startShaft.CenterSMP.GetAs2d(), startShaft.Diameter, startShaft.PipeOutHeight, 
                endShaft.PipeInHeight, ref newStartMdmPoint, ref newEndMdmPoint, 
                endShaft.CenterSMP.GetAs2d(), endShaft.Diameter);

            var seg = new PipeSegment
            {
                Start = newStartMdmPoint,
                End = newEndMdmPoint
            };

            defaultPipe.AddPipeSegment(seg);

            return defaultPipe;
        }

        /// <summary>
        /// Without a pipe, a default pipe runs from the new shaft to the current start shaft.
        /// Nothing is saved here.
        /// </summary>
        public void InsertAtBeggining(SewageNetwork network, Shaft newShaft, Pipe newPipe = null)
        {
            if (newPipe == null)
            {
                var firstShaft = network.StartShaft;

                newPipe = CreateDefaultPipe(network, newShaft, firstShaft);
            }

            network.InsertBeforeStartShaft(newShaft, newPipe);
        }

        /// <summary>
        /// The last main-path element is cast to Shaft, so the path must end with a shaft; an empty
        /// path makes Last() throw. Nothing is saved here.
        /// </summary>
        public void AppendToEnd(SewageNetwork network, Shaft newShaft, Pipe newPipe = null)
        {
            if (newPipe == null)
            {
                var lastShaft = (Shaft)network.GetMainPathElements().Last();

                newPipe = CreateDefaultPipe(network, lastShaft, newShaft);
            }

            network.InsertAfterEndShaft(newPipe, newShaft);
        }

        /// <summary>
        /// The shaft and only the adjoining pipe ends move by the same offset. With an offset of
        /// (1, 0, 0), the input pipe's last point and the output pipe's first point each shift 1 in
        /// X.
        /// </summary>
        public void MoveMainShaft(SewageNetwork network, Shaft shaft, Vector3d newPositionOffset)
        {
            shaft.MoveShaft(shaft.CenterSMP.Add(newPositionOffset));

            var inPipe = network.GetInputPipe(shaft);
            var outPipe = network.GetOutputPipe(shaft);

            if (inPipe != null)
            {
                var endPoint = inPipe.Segments.Last().End;
                inPipe.ChangeEndPoint(endPoint.Add(newPositionOffset));
            }
            if (outPipe != null)
            {
                var startPoint = outPipe.Segments.First().Start;
                outPipe.ChangeStartPoint(startPoint.Add(newPositionOffset));
            }
        }

        /// <summary>
        /// These LHP edits change only the given pipe; the network is not saved or redrawn.
        /// </summary>
        public void DeletePipeLHP(SewageNetwork network, Pipe pipe, Point3d lhpPoint)
        {
            pipe.DeleteLHPPoint(lhpPoint);
        }

        public void MovePipeLHP(SewageNetwork network, Pipe pipe, Point3d oldLhp, Point3d newLhp)
        {
            pipe.MoveLHPPoint(oldLhp, newLhp);
        }

        public void AddLHP(SewageNetwork network, Pipe pipe, double distance2d)
        {
            pipe.InsertLHPPoint(distance2d);
        }

        /// <summary>
        /// Only the connection pipe's start, at the moved shaft, follows the offset. Its end on the
        /// main element stays where it is.
        /// </summary>
        public void MoveConnectionShaft(
            SewageNetwork network, Shaft shaft, Pipe connectionPipe, Vector3d newPositionOffset)
        {
            shaft.MoveShaft(shaft.CenterSMP.Add(newPositionOffset));

            var startPoint = connectionPipe.Start;
            connectionPipe.ChangeStartPoint(startPoint.Add(newPositionOffset));
        }

        /// <summary>
        /// Connection positions are captured before the split because the pipe's geometry changes
        /// below. After the split, pipe is treated as the part before the split point and pipe1 as
        /// the part after it.
        /// </summary>
        public void SplitPipe(SewageNetwork network, Pipe pipe, double splitLength2d, Shaft splitShaft = null)
        {
            var collectionDictionary = new List<Tuple<Pipe, ConnectionPosition>> { new Tuple<Pipe, ConnectionPosition>(new Pipe(), new ConnectionPosition()) };
            collectionDictionary.Clear();
            foreach (var pipeConn in network.GetConnectionPipes(pipe))
            {
                var position = network.GetConnectionPosition(pipeConn.Id);
                collectionDictionary.Add(new Tuple<Pipe, ConnectionPosition>(pipeConn, position));
            }
            
            var pipe1 = new Pipe(pipe);
            pipe1.Name += " - 1";
            pipe1.ClearPipeSegments();

            // spliting pipes
            if (!DI.Get<IPipeCalculatorHelper>().SplitAtDistance2d(splitLength2d, pipe, pipe1))
                throw new SewageNetworkElementException("Unable to split the pipe. Check splitDistance,");
            
            // Taken after the split, so pipe.End is the split point where a new shaft is placed.
            var endPoint = pipe.End.GetAs2d();
            
            var startShaft = network.GetStartShaft(pipe);
            var outDiameter = (splitShaft ?? new Shaft(startShaft))
                .Diameter;

            // Segments that would lie inside the shaft are dropped. With a diameter of 1.0, pipe
            // loses a last segment shorter than 0.6 and pipe1 a first segment shorter than 0.7.
            if (pipe.Segments.Last().Length2d < ((outDiameter / 2)+0.1))
                pipe.RemovePipeSegment(pipe.Segments.Last());

            if (pipe1.Segments.First().Length2d < ((outDiameter / 2)+0.2))
                pipe1.RemovePipeSegment(pipe1.Segments.First());

            Shaft splitShaft1;
            // its splitting in start shaft
            if (splitShaft != null)
            {
                splitShaft1 = splitShaft;
            }
            // its splitting at some point!
            else
            {
                // The copied shaft is moved to the split point's elevation: it keeps the start
                // shaft's depth, and its pipe heights follow its new bottom.
                splitShaft1 = new Shaft(startShaft);
                splitShaft1.Name += " - 1";
                splitShaft1.MoveShaft(endPoint.GetWithHeight(pipe.End.Z));
            }

            // Both halves meet at the shaft centre before the shaft and pipe1 are inserted after
            // pipe.
            pipe.ChangeEndPoint(splitShaft1.CenterSMP);
            pipe1.ChangeStartPoint(splitShaft1.CenterSMP);
            network.Insert(pipe, new []{new Tuple<Shaft, Pipe>(splitShaft1, pipe1)});

            // recalculating connection distances from main element
            var pipeWithoutShaft = pipe.Length2d - splitShaft1.Diameter / 2;
            var shaftDiameter = splitShaft1.Diameter;
            foreach (var kv in collectionDictionary) {
                var conn = kv.Item2;
                var distance = conn.Distance2d;
                if (distance > (splitLength2d + splitShaft1.Diameter / 2)) {
                    conn.Distance2d = distance - pipeWithoutShaft - shaftDiameter;
                    network.ReplaceConnectionPosition(kv.Item1.Id, conn);
                    network.SwitchConnectionPipeMainElement(kv.Item1.Id, pipe1.Id);
                }
                else if ( distance > (splitLength2d - splitShaft1.Diameter / 2))
                {
                    conn.Distance2d = splitShaft1.PipeInHeight - splitShaft1.CenterSMP.Z;
                    network.ReplaceConnectionPosition(kv.Item1.Id, conn);
                    network.SwitchConnectionPipeMainElement(kv.Item1.Id, splitShaft1.Id);
                }
            }
        }

        /// <summary>
        /// The deleted shaft's neighbours are merged only when both its input and output pipes
        /// exist. In that case a bridging segment and the output pipe's segments are appended to
        /// the input pipe, and every connection is moved onto it. Otherwise the method goes
        /// straight to DeleteWithReconnect.
        /// </summary>
        public void DeleteShaft(SewageNetwork network, Shaft shaftToDelete)
        {
            var pipeIn = network.GetInputPipe(shaftToDelete);
            var pipeOut = network.GetOutputPipe(shaftToDelete);

            var segment = new PipeSegment();

            if (pipeIn != null && pipeOut != null)
            {
                segment.Start = pipeIn.End;
                segment.End = pipeOut.Start;
            
                pipeIn.AddPipeSegment(segment);
                // NOTE: distance of connection can be bigger then pipe length of new pipe!
                var inConnectionDis = pipeIn.Length2d;
                var outSegments = pipeOut.Segments.ToArray();
                pipeIn.AddPipeSegment(outSegments);

                var inputPipes = network.GetInputPipes(shaftToDelete).ToList();
                var outConnOld = network.GetConnectionPipes(pipeOut).ToList();

                foreach (var p in inputPipes) {
                    network.SwitchConnectionPipeMainElement(p.Id, pipeIn.Id);
                    var pInPosition = network.GetConnectionPosition(p.Id);
                    pInPosition.Distance2d = inConnectionDis - shaftToDelete.Diameter / 2;
                    network.ReplaceConnectionPosition(p.Id, pInPosition);
                }

                foreach (var p in outConnOld) {
                    network.SwitchConnectionPipeMainElement(p.Id, pipeIn.Id);
                    var pOutPosition = network.GetConnectionPosition(p.Id);
                    pOutPosition.Distance2d += inConnectionDis;
                    network.ReplaceConnectionPosition(p.Id, pOutPosition);
                }

                // Both checks make sure nothing still points at the shaft or the output pipe
                // before DeleteWithReconnect runs.
                if (network.GetInputPipes(shaftToDelete).Any())
                    throw new SewageNetworkException("Shaft input pipes are not deleted!");

                if (pipeOut != null && network.GetConnectionPipes(pipeOut).Any())
                    throw new SewageNetworkException("Output pipe connections are not deleted!");
            }

            network.DeleteWithReconnect(shaftToDelete);
            dwgData.SaveNetwork(network);
        }
    }
}
