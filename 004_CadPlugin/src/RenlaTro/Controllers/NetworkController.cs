/*
 * Builds and edits sewage networks made of shafts joined by pipes, and stores them through an
 * IDwgDataManager. CreateNewNetwork reads a main path from an ICreateMainPath and checks that it
 * alternates shaft and pipe. It then registers the network and builds the chain from its start
 * shaft. After that it attaches each connection pipe to a main pipe or shaft, recalculates the
 * whole network, logs the outcome and saves it. The other public methods change a network the
 * caller passes in. Most of them then rerun PathCalculator from the point they changed, but they
 * do not save through dwgData.
 */
namespace CadPlugin.RenlaTro.Controllers
{
    using CadPlugin;
    using CadPlugin.RenlaTro.CADModels;
    using CadPlugin.RenlaTro.CADModels.MainPathCreator;
    using CadPlugin.RenlaTro.Calculations;
    using CadPlugin.RenlaTro.Networks;
    using CadPlugin.RenlaTro.Networks.NetworkItems;
    using CadPlugin.RenlaTro.SewageElements;
    using CadPlugin.RenlaTro.Views.ConnectionPositionsViews;
    using CadPlugin.SewageHelpers;
    using global::KSopt.Exceptions;
    using MyLog;
    using MyUtilities.Geometry;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Keeps no network of its own: every method takes the network it works on, and only
    /// CreateNewNetwork writes to dwgData.
    /// </summary>
    internal class NetworkController
    {
        private IDwgDataManager dwgData;

        /// <summary>
        /// Used by CreateNewNetwork, MoveShaft, SplitPipe and DeleteShaft to recalculate after a
        /// change.
        /// </summary>
        public PathCalculation PathCalculator { get; }

        public NetworkController(IDwgDataManager mgr, PathCalculation calculation)
        {
            dwgData = mgr;
            PathCalculator = calculation;
        }

        public SewageNetwork CreateNewNetwork(ICreateMainPath pathManager)
        {
            System.Collections.Generic.IEnumerable<SewageElement> mainPathElements = null;
            System.Collections.Generic.IEnumerable<ConnectionPipeData> connectionPipes = null;
            // Both counters are local to one call, so names restart at 0 for each new network.
            // They rise together, one step per connection pipe.
            int connectionPipeCounter = 0;
            int shaftCounter = 0;

            try
            {
                // LoadMainPathElements must run before MainElements is read. A null result returns
                // before any network is created or saved.
                pathManager.LoadMainPathElements();
                mainPathElements = pathManager.MainElements;
                if (mainPathElements == null)
                {
                    return null;
                }
            }
            catch (KsoptBaseException e) when (e is PathException || e is PathPointsCountException)
            {
                string userNotificationMessage = "Path is invalid (there are no points, or number of points does not match selected type";
                MessageBox.Show(userNotificationMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Read once into an array, so the format check and the loop below index the same
            // sequence.
            SewageElement[] items = mainPathElements.ToArray();
            // The path must alternate Shaft, Pipe, Shaft ... and end on a Shaft, so its length is
            // odd. For 5 items, index 0 becomes the start shaft, then pairs (1,2) and (3,4) are
            // appended. For 4 items, index 3 has no following shaft, so the path is rejected. Items
            // out of order are rejected too.
            if (items.Length > 0 && (items.Length % 2 == 0 || items.Where((x, idx) => idx % 2 == 0 ? !(x is Shaft) : !(x is Pipe)).Any()))
            {
                throw new PathException("Path format must be: Shaft-[Pipe-[Shaft-Pipe]...]-Shaft");
            }

            // An empty path passes the check above, so it still reaches this point and is saved as
            // a network with no shafts.
            SewageNetwork newNetwork = new SewageNetwork();
            // The name is set only after registration and uses the Id as it stands then.
            dwgData.AddAndSaveNewNetwork(newNetwork);
            newNetwork.Name = $"Network {newNetwork.Id}";
            for (int i = 0; i < items.Length; i++)
            {
                if (i == 0)
                {
                    // Index 0 is always a shaft, as checked above. It becomes the start shaft that
                    // every later pair hangs from.
                    newNetwork.TrySetStartShaft((Shaft)mainPathElements.First());
                    continue;
                }
                else
                {
                    // With an odd length, i is always odd here: for 5 items it takes 1 and 3, so i
                    // + 1 is at most 4.
                    if (i + 1 >= items.Length)
                    {
                        throw new PathException("Path format must be: Shaft-[Pipe-[Shaft-Pipe]...]-Shaft");
                    }
                }


                // The i++ here and the one in the loop header move i by two for each pipe and
                // shaft pair.
                Pipe p = (Pipe)items[i++];
                Shaft s = (Shaft)items[i];
                newNetwork.InsertAfterEndShaft(p, s);
            }

            foreach (var connectionPipeData in pathManager.GetConnectionPipes())
            {
                try
                {
                    if (connectionPipeData == null)
                    {
                        return null;
                    }
                }
                catch (KsoptBaseException e) when (e is PathException || e is PathPointsCountException)
                {
                }

                // Example: the second connection gets the pipe prefix plus " 1". Its start shaft
                // gets the shaft prefix plus " F 1" when it is a FakeShaft, or a blank in place of
                // F otherwise.
                connectionPipeData.ConnectionPipe.Name = $"{KsoptDefaults.Current.PipeConnectionPrefix} {connectionPipeCounter++}";
                var fakePrefix = connectionPipeData.StartShaft is FakeShaft ? "F" : "";
                connectionPipeData.StartShaft.Name = $"{KsoptDefaults.Current.ShaftNamePrefix} {fakePrefix} {shaftCounter++}";

                var connectionPipe = connectionPipeData;
                StructuralElement mainElement = connectionPipe.MainElement;

                Pipe mainPipe = mainElement as Pipe;
                Shaft mainShaft = mainElement as Shaft;
                if (mainPipe != null)
                {
                    // Raises the connection pipe by half the main pipe's diameter before attaching
                    // it: a diameter of 0.4 lifts it by 0.2.
                    connectionPipe.ConnectionPipe.Translate(new Vector3d(0, 0, mainPipe.Diameter / 2));
                    newNetwork.AddConnectionPipe(connectionPipe.ConnectionPipe, mainPipe, connectionPipe.Position, connectionPipe.StartShaft);
                    // The angle update finds the pipe by its Id in the network, so it must follow
                    // the add call.
                    DI.Get<ConnectionPositionController>().UpdateAngleConnectionPipe(newNetwork, connectionPipe.ConnectionPipe.Id);
                }
                else if (mainShaft != null)
                {
                    newNetwork.AddInputPipe(connectionPipe.ConnectionPipe, mainShaft, connectionPipe.Position, connectionPipe.StartShaft);
                    DI.Get<ConnectionPositionController>().UpdateAngleInputPipe(newNetwork, connectionPipe.ConnectionPipe.Id);
                }
                else
                {
                    // A main element that is neither a Pipe nor a Shaft stops network creation
                    // here, after the network has already been registered.
                    throw new NotSupportedException();
                }
            }

            // Recalculates once, after the main path and every connection pipe are in place.
            // Errors are only logged; the network is still saved and returned.
            CalculationReport calculationReports = PathCalculator.Recalculation(newNetwork);

            if (calculationReports.ErrorsFound())
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine($"Problems with recalculation of new SewageNetwork({newNetwork.Id})");
                var problematicReports = calculationReports.Reports.Where(x => x.ContainErrors());

                foreach (var err in problematicReports)
                {
                    var pipe = newNetwork.GetPipe(err.ElementId);
                    var shaft = newNetwork.GetShaft(err.ElementId);
                    // Labelled "pipe" when the Id matches a pipe and "shaft" otherwise, even if
                    // neither lookup finds it.
                    string elementName = pipe != null ? "pipe" : "shaft";
                    foreach (var item in err.ChangedProperties.Where(x => x.IsError))
                    {
                        sb.AppendLine($"{elementName} with id {err.ElementId} error msg: \"{item.ErrorMessage}\" ");
                    }
                }

                MyTraceSource.Error(sb.ToString());
            }
            else
            {
                // Counts main path elements only: 5 for Shaft-Pipe-Shaft-Pipe-Shaft, with
                // connection pipes not included.
                MyTraceSource.Information($"Created network: \"{newNetwork.Name}\" with id {newNetwork.Id} and {mainPathElements.Count()} elements");
            }

            // Runs in both branches, so the network is saved with any calculation errors.
            dwgData.SaveNetwork(newNetwork);
            return newNetwork;
        }


        #region ConnectionPipe
        /// <summary>
        /// Looks the main pipe up by Id and throws SewageNetworkException when the network has no
        /// such pipe.
        /// </summary>
        public void AddConnectionPipe(Pipe connectionPipe, int mainPipeId, SewageNetwork network)
        {
            Pipe mainPipe = network.GetPipe(mainPipeId);
            if (mainPipe != null)
            {
                AddConnectionPipe(connectionPipe, mainPipe, network);
            }
            else
            {
                throw new SewageNetworkException($"Main pipe with id {mainPipeId} doesn't exist in network {network.Id} !");
            }
        }

        /// <summary>
        /// Attaches with a default ConnectionPosition and no start shaft.
        /// </summary>
        public void AddConnectionPipe(Pipe connectionPipe, Pipe mainPipe, SewageNetwork network)
        {
            ConnectionPosition defaultPosition = default(ConnectionPosition);
            Shaft defaultShaft = null;

            network.AddConnectionPipe(connectionPipe, mainPipe, defaultPosition, defaultShaft);
        }
        #endregion

        #region InputPipe
        /// <summary>
        /// Looks the shaft up by Id and throws SewageNetworkException when it is not in the
        /// network.
        /// </summary>
        public void AddInputPipe(Pipe inputPipe, int shaftId, SewageNetwork network)
        {
            Shaft shaft = network.GetShaft(shaftId);
            if (shaft != null)
            {
                AddInputPipe(inputPipe, shaft, network);
            }
            else
            {
                throw new SewageNetworkException($"Main shaft with id {shaftId} doesn't exist in network {network.Id} !");
            }
        }

        /// <summary>
        /// Attaches with a default ConnectionPosition and no start shaft, like AddConnectionPipe.
        /// </summary>
        public void AddInputPipe(Pipe inputPipe, Shaft shaft, SewageNetwork network)
        {
            ConnectionPosition defaultPosition = default(ConnectionPosition);
            Shaft defaultShaft = null;

            network.AddInputPipe(inputPipe, shaft, defaultPosition, defaultShaft);
        }
        #endregion

        #region Add, Delete, Move, Split
        /// <summary>
        /// Builds a one-segment pipe. PipeHelper sets its ends from the shafts' 2D centres and
        /// diameters, the start shaft's outlet height and the end shaft's inlet height.
        /// </summary>
        private Pipe CreateDefaultPipe(SewageNetwork network, Shaft startShaft, Shaft endShaft)
        {
            Pipe newPipe = new Pipe();
            Point3d start = default(Point3d);
            Point3d end = default(Point3d);

            PipeHelper.AdjustPipePointsToShafts(startShaft.CenterSMP.GetAs2d(), startShaft.Diameter, startShaft.PipeOutHeight,
                                                    endShaft.PipeInHeight, ref start, ref end, endShaft.CenterSMP.GetAs2d(), endShaft.Diameter);


            PipeSegment segment = new PipeSegment { Start = start, End = end };
            newPipe.AddPipeSegment(segment);

            return newPipe;
        }

        /// <summary>
        /// Without a given pipe, a default pipe is built from the new shaft to the current start
        /// shaft before the new shaft is put in front of it.
        /// </summary>
        public void InsertAtBeggining(SewageNetwork network, Shaft newShaft, Pipe newPipe = null)
        {
            if (newPipe == null)
            {
                Shaft endShaft = network.StartShaft;
                newPipe = CreateDefaultPipe(network, newShaft, endShaft);
            }

            network.InsertBeforeStartShaft(newShaft, newPipe);
        }

        public void AppendToEnd(SewageNetwork network, Shaft newShaft, Pipe newPipe = null)
        {
            if (newPipe == null)
            {
                // Casts the last main path element to Shaft, which holds while the path ends on a
                // shaft.
                Shaft startShaft = (Shaft)network.GetMainPathElements().Last();
                newPipe = CreateDefaultPipe(network, startShaft, newShaft);
            }

            network.InsertAfterEndShaft(newPipe, newShaft);
        }

        /// <summary>
        /// Moves the shaft and shifts only the touching ends of its input and output pipes by the
        /// same offset, so they stay attached. It then recalculates from the input pipe.
        /// </summary>
        public void MoveShaft(SewageNetwork network, Shaft shaft, Vector3d newPositionOffset)
        {
            shaft.MoveShaft(shaft.CenterSMP.Add(newPositionOffset));
            Pipe inputPipe = network.GetInputPipe(shaft);
            Pipe outputPipe = network.GetOutputPipe(shaft);

            if (inputPipe != null)
            {
                Point3d end = inputPipe.Segments.Last().End;
                inputPipe.ChangeEndPoint(end.Add(newPositionOffset));
            }

            if (outputPipe != null)
            {
                Point3d start = outputPipe.Segments.First().Start;
                outputPipe.ChangeStartPoint(start.Add(newPositionOffset));
            }

            PathCalculator.Recalculation(network, network.GetInputPipe(shaft));
        }

        /// <summary>
        /// The copy of the pipe keeps its properties, gets the name suffix " - 1" and loses its
        /// segments. The split helper then divides the geometry at the 2D distance between the two
        /// pipes.
        /// </summary>
        public void SplitPipe(SewageNetwork network, Pipe pipe, double splitLength2d, Shaft splitShaft = null)
        {
            Pipe newPipe = new Pipe(pipe);
            newPipe.Name = pipe.Name + " - 1";
            newPipe.ClearPipeSegments();

            DI.Get<IPipeCalculatorHelper>().
                SplitAtDistance2d(splitLength2d, pipe, newPipe);

            Shaft startShaft = network.GetStartShaft(pipe);
            Shaft shaft = null;
            if (splitShaft != null)
            {
                shaft = splitShaft;
            }
            else
            {
                // The new shaft copies the start shaft. Both of its centres move by the vector
                // from the start shaft's centre to the pipe's end as it stands after the split.
                shaft = new Shaft(startShaft);
                shaft.Name = startShaft.Name + " - 1";

                var spliterGeometry = startShaft.CenterSMP.GetVectorTo(pipe.End);
                shaft.CenterSMP = shaft.CenterSMP.Add(spliterGeometry);
                shaft.CenterDMP = shaft.CenterDMP.Add(spliterGeometry);
            }

            // Both pipes meet at the shaft's centre. The shaft and the second pipe are then
            // inserted after the original pipe, and recalculation starts from that pipe's start
            // shaft.
            pipe.ChangeEndPoint(shaft.CenterSMP);
            newPipe.ChangeStartPoint(shaft.CenterSMP);

            network.Insert(pipe, Tuple.Create(shaft, newPipe));
            PathCalculator.Recalculation(network, network.GetStartShaft(pipe));
        }

        /// <summary>
        /// Snaps the touching pipe ends to the shaft's centre. When both pipes exist, it appends
        /// the output pipe's segments to the input pipe so that one pipe spans the gap, then
        /// removes the shaft.
        /// </summary>
        public void DeleteShaft(SewageNetwork network, Shaft shaftToDelete)
        {
            Pipe inputPipe = network.GetInputPipe(shaftToDelete);
            Pipe outputPipe = network.GetOutputPipe(shaftToDelete);

            if (inputPipe != null)
                inputPipe.Segments.Last().End = shaftToDelete.CenterSMP;

            if (outputPipe != null)
                outputPipe.Segments.First().Start = shaftToDelete.CenterSMP;

            if (inputPipe != null && outputPipe != null)
            {
                var outputSegments = outputPipe.Segments.ToArray();
                var move = inputPipe.Segments.Last().End.GetVectorTo(outputSegments[0].Start);
                foreach (var seg in outputSegments)
                    seg.Translate(move);

                inputPipe.AddPipeSegment(outputSegments);
            }

            // Runs after the segments are merged, so the input pipe already holds the combined
            // geometry.
            network.DeleteWithReconnect(shaftToDelete);

            if (inputPipe != null) //ako obrisemo prvi sahta pipe bude null
                PathCalculator.Recalculation(network, network.GetStartShaft(inputPipe));
        }

        #endregion
    }
}
