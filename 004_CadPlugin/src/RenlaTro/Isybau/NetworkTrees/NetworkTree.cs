/*
 * Builds a tree of shafts and pipes by following pipes onward from a chosen start shaft, then
 * lists its root-to-leaf paths. CreateFromAbwasser must run first: through AddPipe it fills both
 * lookups, hanging each pipe node under its start shaft node and the end shaft node under the
 * pipe. GetNetworkPaths walks this alternating shaft-pipe-shaft tree depth-first with a
 * NetworkPathManager and returns one NetworkPath per leaf. Dispose unlinks every registered node.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using MyLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ABs = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;

namespace CadPlugin.RenlaTro.Isybau.NetworkTrees
{
    internal class NetworkTree: IDisposable
    {
        public Knoten Start { get => initialNode.Item; }
        ITreeNode<Knoten> initialNode { get; set; }

        /// <summary>
        /// Both lookups are keyed by Objektbezeichnung. A shaft key present here means that shaft
        /// is already in the tree, which is how a revisit is detected.
        /// </summary>
        Dictionary<string, ITreeNode<Knoten>> shafts = new Dictionary<string, ITreeNode<Knoten>>();
        Dictionary<string, ITreeNode<Kante>> pipes = new Dictionary<string, ITreeNode<Kante>>();  
        
        public NetworkTree() 
        {
        }

        public void CreateFromAbwasser(IEnumerable<ABs> objs, string startShaft)
        {
            // Only a Knoten wrapping a Schacht and a Kante wrapping a Haltung are kept;
            // ToDictionary throws if two kept objects share a designation.
            var shaftsInFile = objs.Where(x => x.Auswahlelement is Knoten x1 && x1.Auswahlelement is Schacht).ToDictionary(x => x.Objektbezeichnung, x => x);
            var pipesInFile = objs.Where(x => x.Auswahlelement is Kante x1 && x1.Auswahlelement is Haltung).ToDictionary(x => x.Objektbezeichnung, x => x);

            // Throws KeyNotFoundException when startShaft is not among the kept shafts.
            initialNode = new TreeNode<Knoten>(null, (Knoten)shaftsInFile[startShaft].Auswahlelement);
            shafts.Add(startShaft, initialNode);

            List<Kante> pipesToSearch = pipesInFile.Values.Select(x => (Kante)x.Auswahlelement).ToList();
            
            bool multiPipesFound = false;
            bool circularRefFound = false;
            string shaftToSearch = startShaft;
            Knoten upStreamShaftFull = this.Start;
            // Matched pipes are removed on every pass, so the loop ends once the list is empty, or
            // earlier on a break.
            while (pipesToSearch.Count > 0)
            {
                var startingPipes = new List<Kante>();
                foreach (var pipe in pipesToSearch)
                {
                    if (shaftToSearch == pipe.KnotenZulauf)
                        startingPipes.Add(pipe);
                }

                if (startingPipes.Count > 1)
                {
                    multiPipesFound = true;
                    var msg = $"Shaft {shaftToSearch} has multipleoutput pipes {string.Join(", ", startingPipes.Select(x => x.Parent.Objektbezeichnung).ToArray())}";
                    MyTraceSource.Warning(msg);
                }

                if (startingPipes.Count == 0)
                {
                    break;
                }

                // All matches are removed, but only the first is followed: with H1 and H2 leaving
                // S1, H1 is traced and H2 is never examined again.
                foreach (var pipe in startingPipes)
                    pipesToSearch.Remove(pipe);
         
                var startPipe = startingPipes.First();

                // A known end shaft means the pipe leads back into the chain. The pipe is skipped,
                // and the next pass searches the same shaft for its remaining pipes.
                bool exists = this.shafts.ContainsKey(startPipe.KnotenAblauf);
                if (!exists)
                {
                    // A missing end shaft, or one that is not a Schacht, stops the trace without a
                    // warning.
                    Knoten knot = shaftsInFile.ContainsKey(startPipe.KnotenAblauf) ? (Knoten)shaftsInFile[startPipe.KnotenAblauf].Auswahlelement : null;
                    if (knot!= null && knot.Auswahlelement is Schacht) this.AddPipe(startPipe, knot);
                    else break;
                    upStreamShaftFull = knot;
                    shaftToSearch = knot.Parent.Objektbezeichnung;
                }
                else
                {
                    circularRefFound = true;
                    var msg = $"Circular reference detected! Pipe {startPipe.Parent.Objektbezeichnung} goes intshaft {startPipe.KnotenAblauf} which exists in upstream path.";
                    MyTraceSource.Warning(msg);
                }
    
            }

            // Each problem is logged as it is found, and the problems are summed up once in a
            // message box after the trace.
            if (multiPipesFound | circularRefFound)
            {
                string msgError = multiPipesFound ? "Shaft(s) with multiple output pipes exist.\r\n" : "";
                msgError += circularRefFound ? "Pipes which input to upstream shafts exist.\r\n" : "";
                msgError += "Check log file for details.";
                MessageBox.Show(msgError);
            }
        }

        /// <summary>
        /// Needs the start shaft already in the tree and an endShaft matching KnotenAblauf. Returns
        /// false without changing the tree if the start shaft is unknown or the end shaft already
        /// exists. Throws on a mismatched end shaft or on a pipe added twice.
        /// </summary>
        private bool AddPipe(Kante pipe, Knoten endShaft)
        {
            if (!shafts.ContainsKey(pipe.KnotenZulauf))
            {
                MyTraceSource.Information($"Pipe {pipe.Parent.Objektbezeichnung} is not added to Network because start shaft {pipe.KnotenZulauf} was not loaded!");
                return false;
            }

            if (pipe.KnotenAblauf != endShaft.Parent.Objektbezeichnung)
                throw new ArgumentException("Pipe end shaft and provided end shaft do not match.");
            
            if (pipes.ContainsKey(pipe.Parent.Objektbezeichnung))
                throw new ArgumentException($"Pipe {pipe.Parent.Objektbezeichnung} has already been added to network!");
            
            if (shafts.ContainsKey(endShaft.Parent.Objektbezeichnung))
            {
                MyTraceSource.Information($"Adding pipe {pipe.Parent.Objektbezeichnung} with end shaft {pipe.KnotenAblauf} would create circular dependency. Not added.");
                return false;
            }
            else
            {
                // Nodes are linked both ways, with the parent set in the constructor and the child
                // added to Children. They are registered so that later pipes can attach to
                // endShaft.
                var start = shafts[pipe.KnotenZulauf];
                var pipeNode = new TreeNode<Kante>(start, pipe);
                var endNode = new TreeNode<Knoten>(pipeNode, endShaft);
                start.Children.Add(pipeNode);
                pipeNode.Children.Add(endNode);
                pipes.Add(pipe.Parent.Objektbezeichnung, pipeNode);
                shafts.Add(endShaft.Parent.Objektbezeichnung, endNode);
                return true;
            }

        }

        /// <summary>
        /// Returns null before CreateFromAbwasser has run. A maxCount of 0 means no limit; a
        /// positive value stops the walk once that many paths are collected.
        /// </summary>
        public IEnumerable<NetworkPath> GetNetworkPaths(int maxCount = 0)
        {
            if (initialNode == null)
                return null;

            var currentPath = new NetworkPathManager(this.Start);
            var foundPaths = new PathsFound();
            if (initialNode.Item != null)
                LoadPathsRecursively(currentPath, foundPaths, initialNode, maxCount);
            return foundPaths.AllPaths;
        }

        private void LoadPathsRecursively(NetworkPathManager mgr, PathsFound paths, ITreeNode<IObjektChild> currentNode, int maxNetworks)
        {
            // A leaf ends a path. A tree holding only the start shaft yields one path containing
            // just that shaft.
            if (currentNode.Children.Count == 0)
            {
                paths.AddPath(mgr.GetCurrentNetworkPath());
                return;
            }
            foreach (var child in currentNode.Children)
            {
                // AddPipe gives each pipe node exactly one child, its end shaft, so Children[0]
                // completes the pair. Shaft nodes push nothing, and the recursion passes through
                // them.
                if (child.Item is Kante c)
                {
                    var childNode = child; var gChild = child.Children[0];
                    mgr.Push((Kante)childNode.Item, (Knoten)gChild.Item);
                }
                LoadPathsRecursively(mgr, paths, child, maxNetworks);
                // Every level checks after its child returns, so reaching the limit unwinds the
                // whole recursion.
                if (maxNetworks > 0 && maxNetworks == paths.AllPaths.Count())
                    return;
            }
        }

        public void Dispose()
        {
            foreach(var node in pipes)
                node.Value.Dispose();
            foreach(var node in shafts)
                node.Value.Dispose();
        }

        /// <summary>
        /// Collects paths in the order they are found and exposes them as an IEnumerable.
        /// </summary>
        class PathsFound
        {
            public IEnumerable<NetworkPath> AllPaths { get => allPaths; }
            List<NetworkPath> allPaths { get; } = new List<NetworkPath>();
            public void AddPath(NetworkPath p)
            {
                allPaths.Add(p);
            }
        }
    }
}
