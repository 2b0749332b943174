/*
 * Holds one walk through the shaft-and-pipe network as a start shaft followed by pipe/end-shaft
 * pairs in the order they were added. Both enumerators go through GetObjects, so callers see one
 * flat sequence that alternates shafts and pipes.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.Isybau.NetworkTrees
{
    internal class NetworkPath : IEnumerable<IObjektChild>
    {
        public Knoten Start { get; }
        List<Tuple<Kante, Knoten>> path = new List<Tuple<Kante, Knoten>>();

        public NetworkPath(Knoten start)
        {
            Start = start;
        }

        public void Add(Kante pipe, Knoten endShaft)
        {
            path.Add(new Tuple<Kante, Knoten>(pipe, endShaft));
        }

        /// <summary>
        /// Yields the start first, then each pair with the pipe before its shaft: with two pairs
        /// the order is S1, H1, S2, H2, S3.
        /// </summary>
        public IEnumerable<IObjektChild> GetObjects()
        {
            yield return Start;

            foreach (var entry in path)
            {
                yield return entry.Item1;
                yield return entry.Item2;
            }
        }

        public IEnumerator<IObjektChild> GetEnumerator()
        {
            return GetObjects().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetObjects().GetEnumerator();
        }
    }
}
