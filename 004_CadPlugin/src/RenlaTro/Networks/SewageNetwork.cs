using System.Collections.Generic;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using System.Linq;
using System;
using System.Diagnostics;
using KSopt.Exceptions;

namespace CadPlugin.RenlaTro.Networks
{
    public class SewageNetwork : ISewageNetwork
    {
        public string Name { get; set; } = "Default Name";

        public int Id { get; set; } = 0;

        public Shaft StartShaft { get => NetworkStartShaft?.Shaft; }

        int ISewageNetwork.Id => Id;

        // main path/INetwork
        private ShaftItem NetworkStartShaft { get; set; }

        // collection with all indexed elements and their id-s
        private SewageElementIndex index { get; } = new SewageElementIndex();

        /// <summary>
        /// Only main path pipes; side pipes are stored as ConnectionPipeItem and give null here,
        /// see GetPipeAny.
        /// </summary>
        public virtual Pipe GetPipe(int id)
        {
            return index.GetElement<PipeItem>(id)?.Pipe;
        }

        public virtual Shaft GetShaft(int id) =>
            index.GetElement<ShaftItem>(id)?.Shaft;

        /// <summary>
        /// Returns 2d length of pipe, including length to pipe start and end, depends on type of pipe
        /// </summary>
        public double GetPipeDmpLength2d(int id)
        {
            double length = 0;
            var pipe = GetPipe(id);
            Shaft startShaft;
            Shaft endShaft;
            double vectorLength;
            if (pipe == null)       // its connection pipe
            {
                pipe = GetPipeAny(id);      // if user asks for connection pipe, we have to check all pipes indexed
                if (pipe == null)
                    throw new MyExceptions.ArgumentException("Pipe id not found (nor main nor connection)");
                var downstreamShaft = GetConnectionStartShaft(pipe);
                // A ConnectionStartShaft has no real position, so only the pipe's own length counts.
                if (downstreamShaft is ConnectionStartShaft)
                    return pipe.Length2d;

                // For a side pipe only the start shaft offset is added; nothing is added at its
                // downstream end.
                length += downstreamShaft.CenterSMP.GetVectorTo(pipe.Start).GetAs2d().Length;
                length += pipe.Length2d;
                return length;
            }

            startShaft = GetStartShaft(pipe);
            endShaft = GetEndShaft(pipe);

            length += pipe.Length2d;
            vectorLength = startShaft.CenterSMP.GetVectorTo(pipe.Start).GetAs2d().Length;
            length += vectorLength;

            vectorLength = endShaft.CenterSMP.GetVectorTo(pipe.End).GetAs2d().Length;
            length += vectorLength;

            return length;
        }

        public virtual Pipe GetPipeAny(int id)
        {
            var p = GetPipe(id);
            if (p != null)
                return p;   // we have found a pipe on main path

            var ce = index.GetElement<ConnectionPipeItem>(id);
            if (ce != null)
                return ce.Pipe;   // we have found a pipe in connections section

            return null;        // not found
        }

        public virtual Shaft GetStartShaft(Pipe pipe)
        {
            return index.GetElement<PipeItem>(pipe.Id)?.StartShaft.Shaft;
        }

        public virtual Shaft GetConnectionStartShaft(Pipe connectionPipe)
        {
            return index.GetElement<ConnectionPipeItem>(connectionPipe.Id)?.StartShaft.Shaft;
        }

        /// <summary>
        /// Null for a pipe-to-pipe connection, which ends on a pipe rather than a shaft; see
        /// GetEndPipe.
        /// </summary>
        public virtual Shaft GetEndShaft(Pipe pipe)
        {
            Shaft endshaft = null;
            if (IsConnectionPipe(pipe))
            {
                var connectionPipe = index.GetElement<ConnectionPipeItem>(pipe.Id);
                if (connectionPipe != null)
                {
                    if (connectionPipe is ConnectionPipeToShaft cts)
                        endshaft = cts.DownstreamShaft.Shaft;
                }
            }
            else
                endshaft = index.GetElement<PipeItem>(pipe.Id)?.EndShaft.Shaft;

            return endshaft;
        }

        /// <summary>
        /// Non-null only for pipe-to-pipe connections.
        /// </summary>
        public virtual Pipe GetEndPipe(Pipe connectionPipe)
        {
            Pipe endPipe = null;
            if (IsConnectionPipe(connectionPipe))
            {
                var pi = index.GetElement<ConnectionPipeItem>(connectionPipe.Id);
                if (pi != null)
                {
                    if (pi is ConnectionPipeToPipe cp)
                        endPipe = cp.DownstreamPipe.Pipe;
                }
            }
            return endPipe;
        }

        public virtual bool IsConnectionPipe(Pipe pipe)
        {
            return index.GetElement<ConnectionPipeItem>(pipe.Id) != null;
        }

        public virtual bool IsOnMainPath(int id)
        {
            return index.GetElement<PipeItem>(id) != null ||
                index.GetElement<ShaftItem>(id) != null;
        }

        public virtual bool IsOnMainPath(SewageElement el)
        {
            return IsOnMainPath(el.Id);
        }

        /// <summary>
        /// Lazy: yields shaft, pipe, shaft ... following the current links, so it always begins and
        /// ends with a shaft and is empty when no start is set.
        /// </summary>
        public virtual IEnumerable<SewageElement> GetMainPathElements()
        {
            if (NetworkStartShaft == null)
                yield break;
            yield return NetworkStartShaft.Shaft;
            PipeItem p = NetworkStartShaft.OutputPipe;
            while (p != null)
            {
                yield return p.Pipe;
                yield return p.EndShaft.Shaft;
                p = p.EndShaft.OutputPipe;
            }
            yield break;
        }

        public IEnumerable<Pipe> GetMainPathPipes()
        {
            foreach (var se in this.GetMainPathElements())
            {
                var p = se as Pipe;
                if (p != null)
                    yield return p;
            }
            yield break;
        }

        public IEnumerable<Shaft> GetMainPathShafts()
        {
            foreach (var se in this.GetMainPathElements())
            {
                var s = se as Shaft;
                if (s != null)
                    yield return s;
            }
            yield break;
        }

        /// <summary>
        /// Gets all main path pipes from network
        /// </summary>
        public IEnumerable<Pipe> GetAllPipes()
        {
            // ToList copies the result, so later edits to the index do not change the returned
            // sequence.
            return (index.GetAllElementsOf<PipeItem>().Select(x => x.Pipe)).ToList();
        }

        /// <summary>
        /// Gets all main path shafts
        /// </summary>
        public IEnumerable<Shaft> GetAllShafts()
        {
            return (index.GetAllElementsOf<ShaftItem>().Select(x => x.Shaft)).ToList();
        }

        /// <summary>
        /// Get all connection pipes from network
        /// </summary>
        public IEnumerable<Pipe> GetAllConnectionPipes()
        {
            // Pipe-to-pipe connections only; pipes entering shafts come from GetAllInputPipes.
            return (index.GetAllElementsOf<ConnectionPipeItem>()
                .Where(x => x is ConnectionPipeToPipe)
                .Select(x => x.Pipe)).ToArray();
        }

        /// <summary>
        /// Get all input pipes from net
        /// </summary>
        public IEnumerable<Pipe> GetAllInputPipes()
        {
            var elements = index.GetAllElementsOf<ConnectionPipeItem>();
            var connElements = elements.Where(x => x is ConnectionPipeToShaft);
            var retElements = connElements.Select(x => x.Pipe);
            return retElements.ToArray();
        }

        /// <summary>
        /// Gets all elements of network: shafts, pipes, inputs pipes, connection pipes, and their connection shafts
        /// Main path element adjoining input pipe start shaft,needs to be taken into account when constructing
        /// full network Inp file.
        /// </summary>
        public IEnumerable<SewageElement> GetAllElements()
        {
            if (NetworkStartShaft == null)
                yield break;
            yield return NetworkStartShaft.Shaft;

            var connections = new List<Pipe>();
            var inputs = new List<Pipe>();

            // The start shaft's own input pipes are collected here because the loop only visits
            // end shafts.
            inputs.AddRange(GetInputPipes(NetworkStartShaft.Shaft));

            PipeItem p = NetworkStartShaft.OutputPipe;
            while (p != null)
            {
                yield return p.Pipe;
                connections.AddRange(GetConnectionPipes(p).Select(x => x.Pipe));
                yield return p.EndShaft.Shaft;
                inputs.AddRange(GetInputPipes(p.EndShaft.Shaft));
                p = p.EndShaft.OutputPipe;
            }

            foreach (var conn in connections)
                yield return conn;

            foreach (var inp in inputs)
                yield return inp;
        }

        private IEnumerable<ConnectionPipeItem> GetConnectionPipes(PipeItem pi)
        {
            if (pi == null)
                yield break;

            foreach (var c in pi.ConnectionPipes)
                yield return c;
            yield break;
        }

        /// <summary>
        /// Gets all connection pipes attached to main path sewage pipe
        /// </summary>
        /// <param name="pipe">Main path pipe</param>
        public IEnumerable<Pipe> GetConnectionPipes(Pipe pipe)
        {
            var pi = index.GetElement<PipeItem>(pipe.Id);
            if (pi == null)
                yield break;

            foreach (var c in pi.ConnectionPipes)
                yield return c.Pipe;
            yield break;
        }

        private IEnumerable<ConnectionPipeItem> GetInputPipes(ShaftItem si)
        {
            var shaft = si;
            if (shaft == null)
                yield break;

            foreach (var c in shaft.InputConnectionPipes)
            {
                yield return c;
            }
            yield break;
        }

        /// <summary>
        /// Gets all input pipes downstream from the shaft
        /// </summary>
        public IEnumerable<Pipe> GetInputPipes(Shaft s)
        {
            var shaft = index.GetElement<ShaftItem>(s.Id);
            if (shaft == null)
                yield break;

            foreach (var c in GetInputPipes(shaft))
                yield return c.Pipe;
            yield break;
        }

        /// <summary>
        /// Gets input pipe upstream from the shaft
        /// </summary>
        public Pipe GetInputPipe(Shaft s)
        {
            var shaft = index.GetElement<ShaftItem>(s.Id);
            return shaft?.InputPipe?.Pipe;
        }

        public virtual Pipe GetOutputPipe(Shaft shaft)
        {
            var shaftItem = index.GetElement<ShaftItem>(shaft.Id);
            return shaftItem?.OutputPipe?.Pipe;
        }

        /// <summary>
        /// Tries to set new starting shaft to network if is not already set
        /// </summary>
        public bool TrySetStartShaft(Shaft s, bool assignId = true)
        {
            bool success = true;
            if (StartShaft != null)
            {
                success = index.GetElement<ShaftItem>(s.Id)?.Shaft.Id == s.Id ? true : false;
            }
            else
            {
                NetworkStartShaft = new ShaftItem(s);
                index.Add(NetworkStartShaft, assignId);
            }
            return success;
        }

        public bool IsInNetwork(int id)
        {
            return index.ElementExists(id);
        }

        /// <summary>
        /// True for any indexed shaft without an input pipe, not only the network start. Unknown
        /// shafts throw rather than return false.
        /// </summary>
        public bool IsStartShaft(Shaft shaft)
        {
            var shaftitem = index.GetElement<ShaftItem>(shaft.Id);
            if (shaftitem == null)
            {
                MyLog.MyTraceSource.Error($"Shaft doesn't exist: {shaft.Id}");
                throw new MyExceptions.NullReferenceException($"Shaft doesn't exist! {shaft.Id}");
            }
            return shaftitem.InputPipe == null;
        }

        public bool IsEndShaft(Shaft shaft)
        {
            var shaftitem = index.GetElement<ShaftItem>(shaft.Id);
            if (shaftitem == null)
            {
                MyLog.MyTraceSource.Error($"Shaft doesn't exist in the network: {shaft.Id}");
                throw new MyExceptions.NullReferenceException($"Shaft doesn't exist in the network! {shaft.Id}");
            }
            return shaftitem.OutputPipe == null;
        }

        /// <summary>
        /// Inserts network after startPipe,pipe (null) will be inserted 
        /// between already existing EndShaft of startPipe and elements of input array,
        /// if Shaft and element from any of the Tuple is not null,user wants to
        /// insert new shaft before pipe specified. If last tuple contains pipe,only pipe will be inserted before 
        /// already existing end pipe of startPipe.
        /// </summary>
        /// <param name="startPipe">Pipe after which elements inside array will be inserted. Main path pipe only</param>
        public virtual void Insert(Pipe startPipe, params Tuple<Shaft, Pipe>[] elements)
        {
            if (startPipe == null || elements.Length == 0)
                throw new SewageNetworkException("Insert into main path problem.");

            // element after which insertion is performed 
            var sp = index.GetElement<PipeItem>(startPipe.Id);
            // Captured before the loop, because the first iteration overwrites sp.EndShaft.
            var es = index.GetElement<ShaftItem>(sp.EndShaft.Shaft.Id);

            // elements for inserting
            var prev = sp;
            foreach (var el in elements)
            {
                ShaftItem s = new ShaftItem(el.Item1);
                PipeItem p = new PipeItem(el.Item2);

                index.Add(s, true);
                index.Add(p, true);

                // setting links in the list
                prev.EndShaft = s;
                s.InputPipe = prev;
                s.OutputPipe = p;
                p.StartShaft = s;

                prev = p;
            }

            prev.EndShaft = es;
            es.InputPipe = prev;
        }

        /// <summary>
        /// Removing the shaft from the index first is harmless here: DeleteNetworkItem only drops
        /// index entries (the shaft and its input pipes), and the item's InputPipe/OutputPipe links
        /// stay readable below.
        /// </summary>
        public virtual void DeleteWithReconnect(Shaft shaft)
        {
            var shaftItem = index.GetElement<ShaftItem>(shaft.Id);

            DeleteNetworkItem(shaftItem);

            var inP = shaftItem.InputPipe != null ? index.GetElement<PipeItem>(shaftItem.InputPipe.Id) : null;
            var outP = shaftItem.OutputPipe != null ? index.GetElement<PipeItem>(shaftItem.OutputPipe.Id) : null;

            // Three cases: start shaft (its output pipe goes, next shaft becomes start), end shaft
            // (its input pipe goes) and middle shaft (its output pipe goes and the input pipe is
            // relinked to the shaft after it). Removing the only shaft leaves the network empty.
            if (StartShaft.Id == shaft.Id)
            {
                if (outP != null)
                {
                    // shaft is network's start shaft, we just delete output pipe, and set next shaft as network start shaft
                    ShaftItem sh = index.GetElement<ShaftItem>(outP.EndShaft.Id);
                    sh.InputPipe = null;
                    NetworkStartShaft = sh;
                    DeleteNetworkItem(outP);
                }
                else
                {
                    NetworkStartShaft = null;
                }
            }
            else // shaft is not network's starting shaft,reconnect network
            {
                if (shaftItem.OutputPipe == null)
                {
                    // shaft to be removed is end shaft,main net end pipe should be deleted too
                    Debug.Assert(inP != null, "");
                    var sh = index.GetElement<ShaftItem>(inP.StartShaft.Id);
                    sh.OutputPipe = null;
                    DeleteNetworkItem(inP);
                }
                else
                {
                    // we are in the middle of network,output pipe should be deleted too
                    var inPipeItem = index.GetElement<PipeItem>(shaftItem.InputPipe.Pipe.Id);
                    var outPipeItem = index.GetElement<PipeItem>(shaftItem.OutputPipe.Pipe.Id);
                    var outShaftItem = index.GetElement<ShaftItem>(outPipeItem.EndShaft.Id);

                    inPipeItem.EndShaft = outShaftItem;
                    outShaftItem.InputPipe = inPipeItem;

                    DeleteNetworkItem(outPipeItem);
                }
            }
        }

        /// <summary>
        /// Requires an existing start; the new shaft becomes the start and the new pipe leads into
        /// the old start.
        /// </summary>
        public virtual void InsertBeforeStartShaft(Shaft newShaft, Pipe newPipe)
        {
            var ns = new ShaftItem(newShaft);
            index.Add(ns, true);
            var np = new PipeItem(newPipe);
            index.Add(np, true);

            var s = NetworkStartShaft;
            if (s == null)
            {
                MyLog.MyTraceSource.Error($"Start shaft not set.");
                throw new MyExceptions.NullReferenceException("Start shaft not set!");
            }

            ns.OutputPipe = np;
            np.StartShaft = ns;
            np.EndShaft = s;
            s.InputPipe = np;
            NetworkStartShaft = ns;
        }

        /// <summary>
        /// Attach (and set start shaft for) new pipe to the end of net
        /// </summary>
        public virtual bool InsertAfterEndShaft(Pipe newPipe, Shaft newShaft, bool assignId = true)
        {
            // The main path always ends with a shaft, so the last element is the end shaft; false
            // only when the network is empty.
            var endElement = GetMainPathElements().LastOrDefault();
            if (endElement == null)
                return false;

            var es = index.GetElement<ShaftItem>(endElement.Id);

            var np = new PipeItem(newPipe);
            var ns = new ShaftItem(newShaft);

            index.Add(np, assignId);
            index.Add(ns, assignId);

            es.OutputPipe = np;
            np.StartShaft = es;
            np.EndShaft = ns;
            ns.InputPipe = np;

            return true;
        }

        /// <summary>
        /// Adding connection pipe on network
        /// </summary>
        /// <param name="connectionPipe">Pipe that will be added on main path pipe</param>
        /// <param name="mainPipe">Pipe in main path to which link will be made</param>
        /// <param name="position">Connection position</param>
        /// <param name="connectionPipeStart">Start shaft for connection pipe</param>
        /// <returns></returns>
        public virtual bool AddConnectionPipe(Pipe connectionPipe,
            Pipe mainPipe,
            ConnectionPosition position = default,
            Shaft connectionPipeStart = null,
            bool assignId = true)
        {
            if (connectionPipe == null)
                throw new SewageNetworkException("Connection pipe to be added is null!");

            if (mainPipe == null)
                throw new SewageNetworkException("Pipe on main path to which connection should be added is null");

            // Shaft ids pass this check too, but then no PipeItem is found and the method returns
            // false.
            if (!IsOnMainPath(mainPipe.Id))
            {
                string msg = $"Can't add connection pipe({connectionPipe.Id}) to non-main pipe({mainPipe.Id})!";
                MyLog.MyTraceSource.Error(msg);
                throw new MyExceptions.GeneralException(msg);
            }

            var downPipe = index.GetElement<PipeItem>(mainPipe.Id);
            if (downPipe != null)
            {
                var cp = new ConnectionPipeToPipe(connectionPipe);

                index.Add((ConnectionPipeItem)cp, assignId);

                // add toppipe to collection of connection in downstream pipe
                downPipe.ConnectionPipes.Add(cp);
                cp.Connection = position;
                cp.DownstreamPipe = downPipe;

                // A generated ConnectionStartShaft always needs an id, so assignId is forced on when no start
                // shaft is given.
                assignId = connectionPipeStart != null ? assignId : true;

                var css = connectionPipeStart ?? new ConnectionStartShaft();
                // start shaft
                var css_item = new ShaftItem(css);
                index.Add(css_item, assignId);
                cp.StartShaft = css_item;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Add input pipe in network
        /// </summary>
        public virtual bool AddInputPipe(Pipe inputPipe,
            Shaft mainShaft,
            ConnectionPosition position = default,
            Shaft inputPipeStart = null,
            bool assignId = true
        )
        {
            // Unknown shafts give false and leave the network unchanged; the rules for assignId
            // and ConnectionStartShaft match AddConnectionPipe.
            var upShaft = index.GetElement<ShaftItem>(mainShaft.Id);
            if (upShaft != null)
            {
                var cp = new ConnectionPipeToShaft(inputPipe);
                index.Add((ConnectionPipeItem)cp, assignId);

                // add inputpipe to collection of connection in upstream shaft
                upShaft.InputConnectionPipes.Add(cp);
                cp.Connection = position;
                cp.DownstreamShaft = upShaft;

                assignId = inputPipeStart != null ? assignId : true;

                // start shaft
                var cst = inputPipeStart ?? new ConnectionStartShaft();
                var cst_item = new ShaftItem(cst);

                index.Add(cst_item, assignId);
                cp.StartShaft = cst_item;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown ids are ignored here, while GetConnectionPosition throws for them.
        /// </summary>
        public void ReplaceConnectionPosition(int connectionPipeId, ConnectionPosition position)
        {
            var CE_Item = index.GetElement<ConnectionPipeItem>(connectionPipeId);
            if (CE_Item == null)
                return;
            CE_Item.Connection = position;
        }

        public ConnectionPosition GetConnectionPosition(int connectionPipeId)
        {
            var CE_Item = index.GetElement<ConnectionPipeItem>(connectionPipeId);
            if (CE_Item == null)
                throw new PathException($"Connection pipe {connectionPipeId} not found!");

            return CE_Item.Connection;
        }

        /// <summary>
        /// Deletes network starting from se till the end of network
        /// Warning: SE must be shaft or pipe, can't be e.g. insert
        /// </summary>
        public void DeleteDownstream1(SewageElement se)
        {
            var item = index.GetItem(se.Id);
            if (item == null)
                return;

            DeleteDownstream(item);
            if (se == this.StartShaft)      // entire network deleted
                NetworkStartShaft = null;
        }

        /// <summary>
        /// Deletes network elements till (inclusive) element se
        /// </summary>
        public void DeleteUpstream1(SewageElement se)
        {
            var item = index.GetItem(se.Id);
            if (item == null)
                return;

            PipeItem end = null;
            var sItem = item as ShaftItem;
            ShaftItem Split = null;
            if (sItem != null)      // this element is not end element
            {
                end = sItem.OutputPipe;
            }
            else
            {
                end = (PipeItem)item;
            }

            Split = end?.EndShaft;

            var sp = index.GetElement<ShaftItem>(this.StartShaft.Id);
            DeleteDownstream(sp, end);
            NetworkStartShaft = Split;
            if (Split != null)
                Split.InputPipe = null;
        }

        /// <summary>
        /// Removes from start down to the end of the line, or up to and including the pipe end.
        /// Starting on a shaft also takes its input pipe. The upstream shaft's OutputPipe is
        /// cleared first so the part that remains ends cleanly.
        /// </summary>
        private void DeleteDownstream(INetworkItem start, PipeItem end = null)
        {
            var collection1 = new List<INetworkItem>();

            var sItem = start as ShaftItem;
            if (sItem == null)
            {
                var psItem = (PipeItem)start;
                collection1.Add(psItem);
                sItem = psItem.EndShaft;
                psItem.StartShaft.OutputPipe = null;       // break a link
            }
            else
            {
                if (sItem.InputPipe != null)
                {
                    collection1.Add(sItem.InputPipe);
                    sItem.InputPipe.StartShaft.OutputPipe = null;       // break a link
                }
            }
            while (true)
            {
                collection1.Add(sItem);
                if (sItem.OutputPipe != null)
                    collection1.Add(sItem.OutputPipe);

                // With end null this stops at the last shaft; otherwise end has already been added
                // above, so it is deleted too.
                if (sItem.OutputPipe == end)
                    break;

                sItem = sItem.OutputPipe.EndShaft;
            }

            foreach (var x in collection1)
                DeleteNetworkItem(x);
        }

        /// <summary>
        /// A pipe takes its connection pipes with it and a shaft takes its input pipes; links held
        /// by neighbouring items are not touched here.
        /// </summary>
        private void DeleteNetworkItem(INetworkItem item)
        {
            var pipeItem = item as PipeItem;
            if (pipeItem != null)
            {
                foreach (var cp in pipeItem.ConnectionPipes)
                {
                    index.RemoveElement(cp.Pipe.Id);
                    if (cp.StartShaft != null)
                        index.RemoveElement(cp.StartShaft.Shaft.Id);
                }
                index.RemoveElement(pipeItem.Pipe.Id);
            }
            else
            {
                var shaftItem = item as ShaftItem;
                foreach (var cc in shaftItem.InputConnectionPipes)
                {
                    index.RemoveElement(cc.Pipe.Id);
                    if (cc.StartShaft != null)
                        index.RemoveElement(cc.StartShaft.Shaft.Id);
                }

                index.RemoveElement(shaftItem.Shaft.Id);
            }
        }

        #region What the editor asks of the network
        public bool NameExists(string name) => GetAllElements().Any(x => x.Name == name);

        /// <summary>
        /// The main path's points in flow order for a path layout: each shaft's SMP and, when the
        /// layout has RAP points, each pipe's start and end between them.
        /// </summary>
        public IEnumerable<MyUtilities.Geometry.Point3d> GetShaftPoints(BrameFen.CADModels.MainPathCreator.PathWithArcs.NetworkShaftPoints points)
        {
            bool raps = points == BrameFen.CADModels.MainPathCreator.PathWithArcs.NetworkShaftPoints.RAP
                || points == BrameFen.CADModels.MainPathCreator.PathWithArcs.NetworkShaftPoints.DoubleSMP_RAP
                || points == BrameFen.CADModels.MainPathCreator.PathWithArcs.NetworkShaftPoints.DoubleRAP_SMP;
            var result = new List<MyUtilities.Geometry.Point3d>();
            foreach (var el in GetMainPathElements())
            {
                if (el is Shaft s)
                    result.Add(s.CenterSMP);
                else if (raps && el is Pipe p)
                {
                    result.Add(p.Start);
                    result.Add(p.End);
                }
            }
            return result;
        }

        /// <summary>
        /// The element upstream of el: a shaft's input pipe, a pipe's start shaft (also of a
        /// connection pipe); null at the start or for an element not in the network.
        /// </summary>
        public SewageElement GetPrevious(SewageElement el)
        {
            if (el == null)
                return null;
            var item = index.GetItem(el.Id);
            if (item is ShaftItem si)
                return si.InputPipe?.Pipe;
            if (item is PipeItem pi)
                return pi.StartShaft?.Shaft;
            if (item is ConnectionPipeItem ci)
                return ci.StartShaft?.Shaft;
            return null;
        }

        /// <summary>
        /// The element downstream of el: a shaft's output pipe, a pipe's end shaft, the main pipe
        /// or shaft a connection pipe flows into; null at the end.
        /// </summary>
        public SewageElement GetNext(SewageElement el)
        {
            if (el == null)
                return null;
            var item = index.GetItem(el.Id);
            if (item is ShaftItem si)
                return si.OutputPipe?.Pipe;
            if (item is PipeItem pi)
                return pi.EndShaft?.Shaft;
            if (item is ConnectionPipeToPipe cpp)
                return cpp.DownstreamPipe?.Pipe;
            if (item is ConnectionPipeToShaft cps)
                return cps.DownstreamShaft?.Shaft;
            return null;
        }

        /// <summary>
        /// The branches on a main path element: per connection pipe of a pipe (input pipe of a
        /// shaft), the pipe and its start shaft.
        /// </summary>
        public IEnumerable<IEnumerable<SewageElement>> GetNonMainElements(int id)
        {
            var item = index.GetItem(id);
            IEnumerable<ConnectionPipeItem> connections = Enumerable.Empty<ConnectionPipeItem>();
            if (item is PipeItem pi)
                connections = pi.ConnectionPipes;
            else if (item is ShaftItem si)
                connections = si.InputConnectionPipes;
            return connections
                .Select(c => new SewageElement[] { c.Pipe, c.StartShaft?.Shaft }.Where(x => x != null).ToList())
                .ToList();
        }

        /// <summary>
        /// Removes a connection (or input) pipe with its start shaft.
        /// </summary>
        public void DeleteConnectionPipe(Pipe connectionPipe)
        {
            var item = index.GetElement<ConnectionPipeItem>(connectionPipe.Id);
            if (item == null)
                return;
            DetachConnection(item);
            if (item.StartShaft != null)
                index.RemoveElement(item.StartShaft.Shaft.Id);
            index.RemoveElement(item.Id);
        }

        /// <summary>
        /// Moves a connection pipe (with its start shaft and position) onto another main path pipe
        /// or shaft, e.g. after a split or a deleted shaft.
        /// </summary>
        public void SwitchConnectionPipeMainElement(int connectionPipeId, int newMainElementId)
        {
            var item = index.GetElement<ConnectionPipeItem>(connectionPipeId);
            if (item == null)
                return;
            var newMain = index.GetItem(newMainElementId);
            ConnectionPipeItem moved;
            if (newMain is PipeItem pi)
            {
                var cp = new ConnectionPipeToPipe(item.Pipe) { DownstreamPipe = pi };
                pi.ConnectionPipes.Add(cp);
                moved = cp;
            }
            else if (newMain is ShaftItem si)
            {
                var cp = new ConnectionPipeToShaft(item.Pipe) { DownstreamShaft = si };
                si.InputConnectionPipes.Add(cp);
                moved = cp;
            }
            else
                throw new SewageNetworkException($"Element {newMainElementId} is not on the main path!");

            DetachConnection(item);
            moved.StartShaft = item.StartShaft;
            moved.Connection = item.Connection;
            index.RemoveElement(item.Id);
            index.Add(moved, false);
        }

        private static void DetachConnection(ConnectionPipeItem item)
        {
            if (item is ConnectionPipeToPipe cpp)
                cpp.DownstreamPipe?.ConnectionPipes.Remove(cpp);
            else if (item is ConnectionPipeToShaft cps)
                cps.DownstreamShaft?.InputConnectionPipes.Remove(cps);
        }
        #endregion

        /// <summary>
        /// Check equality of two networks: both networks must have the same name and same start shaft.
        /// Also, pipes, shafts and connection pipes and shafts must be same.<para/>
        /// </summary>
        /// <param name="se">Network which will be compared with the this one</param>
        /// <returns></returns>
        public bool Equals(SewageNetwork se)
        {
            // Compares name, start shaft and then main path elements in order; walks of different
            // lengths are unequal.
            if ((object)se == null)
                return false;
            if ((object)this == (object)se)
                return true;

            var to = this;
            var from = se;

            if (to.Name != from.Name)
                return false;
            if (to.StartShaft != from.StartShaft)
                return false;

            var e1 = to.GetMainPathElements().GetEnumerator();
            var e2 = from.GetMainPathElements().GetEnumerator();

            bool answer = true;
            while (true)
            {
                // Both enumerators advance together so that a shorter walk shows up as n1 != n2.
                var n1 = e1.MoveNext();
                var n2 = e2.MoveNext();

                if (n1 != n2)
                {
                    answer = false;
                    break;
                }

                if (!n1)
                {
                    break;
                }

                var e = e1.Current;
                var s = e2.Current;

                if (e != s)
                {
                    answer = false;
                    break;
                }
            }

            return answer;
        }

        /// <summary>
        /// Write short info about network
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"Name({Name}) Id:{Id} " +
                $"Pipes:{index.GetAllElementsOf<PipeItem>().Count()} " +
                $"Shafts:{index.GetAllElementsOf<ShaftItem>().Count()} " +
                $"Conn:{index.GetAllElementsOf<ConnectionPipeItem>().Count()} ";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SewageNetwork))
                return false;

            return Equals((SewageNetwork)obj);
        }

        public static bool operator ==(SewageNetwork s1, SewageNetwork s2)
        {
            // A null left side is equal only to another null.
            if ((object)s1 == null)
                return (object)s1 == (object)s2;
            else
                return s1.Equals(s2);
        }

        public static bool operator !=(SewageNetwork s1, SewageNetwork s2)
        {
            return !(s1 == s2);
        }

        /// <summary>
        /// Built from Name and Id, e.g. "Net" and 3 hash the string "Net3".
        /// </summary>
        public override int GetHashCode()
        {
            return (Name + Id.ToString()).GetHashCode();
        }
    }
}
