/*
 * Builds paths step by step during a depth-first walk. Push appends a pipe and its end shaft, and
 * Pop drops the last pair. GetCurrentNetworkPath copies the current pairs into a new NetworkPath,
 * so later pushes and pops leave paths already taken unchanged.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using System;
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.Isybau.NetworkTrees
{
    internal class NetworkPathManager
    {
        public Knoten Start { get; }
        List<Tuple<Kante, Knoten>> path = new List<Tuple<Kante, Knoten>>();

        public NetworkPathManager(Knoten start)
        {
            Start = start;
        }

        public void Push(Kante pipe, Knoten endShaft)
        {
            path.Add(new Tuple<Kante, Knoten>(pipe, endShaft));
        }

        public void Pop()
        {
            // Popping an empty stack does nothing, and the start shaft is never removed.
            if (path.Count == 0)
                return;
            path.RemoveAt(path.Count - 1);
        }

        public NetworkPath GetCurrentNetworkPath()
        {
            var c = new NetworkPath(Start);
            foreach (var entry in path)
                c.Add(entry.Item1, entry.Item2);
            return c;
        }
    }
}
