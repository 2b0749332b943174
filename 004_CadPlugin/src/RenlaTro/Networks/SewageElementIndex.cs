/*
 * Stores pipes, connection pipes and shafts in three dictionaries keyed by element id, and assigns
 * those ids. Elements added with assignId get the next free value of a shared counter, except
 * ConnectionStartShaft shafts, which use a second counter starting at a fixed offset. Elements
 * added with their own ids push the shared counter past any id already taken. Neither counter ever
 * goes down, so removed or cleared ids are not handed out again.
 */
using BrameFen;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.Networks
{
    public class SewageElementIndex
    {
        /// <summary>
        /// Fake shaft ids are this offset plus a running index, so the fourth fake shaft gets
        /// offset + 3.
        /// </summary>
        private int fakeShaftOffset = 67108864;
        private int fakeShaftIndex = 0;

        private Dictionary<int, PipeItem> Pipes = new Dictionary<int, PipeItem>();
        private Dictionary<int, ConnectionPipeItem> PipesConnection = new Dictionary<int, ConnectionPipeItem>();
        private Dictionary<int, ShaftItem> Shafts = new Dictionary<int, ShaftItem>();

        /// <summary>
        /// Next candidate id for ordinary elements. The loops in AssignId and updateNextId move it
        /// past every key held in the three dictionaries.
        /// </summary>
        private int NextId = 1;        

        /// <summary>
        /// Assigns new id to the element
        /// </summary>
        private void AssignId(SewageElement el, bool fakeShaft = false)
        {
            int id = 0;
            lock (this)
            {
                if (fakeShaft)
                {
                    id = fakeShaftOffset + fakeShaftIndex++;
                }
                else
                {
                    // Takes the current value, then skips stored ids. For example, with ids 2 and
                    // 3 stored and NextId at 1, this returns 1 and leaves NextId at 4.
                    id = NextId++;
                    while (Pipes.ContainsKey(NextId) || Shafts.ContainsKey(NextId) || PipesConnection.ContainsKey(NextId)) NextId++;
                }
            }
            el.Id = id;
            MyTraceSource.Information($"Assigned id {id} to element: {el.Name} of type {el.GetType().Name}");
        }

        /// <summary>
        /// Runs after an element is added under its own id, and moves NextId up to the first value
        /// no dictionary holds.
        /// </summary>
        private void updateNextId()
        {
            bool found = false;
            do
            {
                found = Shafts.ContainsKey(NextId);
                found |= Pipes.ContainsKey(NextId);
                found |= PipesConnection.ContainsKey(NextId);
                if (found) NextId++;
            } while (found);
        }

        public void Add(PipeItem p, bool assignId)
        {
            if (assignId)
            {
                AssignId(p.Pipe);
                p.Pipe.Name = $"{KsoptDefaults.Current.PipeNamePrefix} {p.Pipe.Id}";
            }            
            // Dictionary.Add throws ArgumentException when another pipe already has this id.
            Pipes.Add(p.Pipe.Id, p);
            if (!assignId) updateNextId();
        }        

        public void Add(ConnectionPipeItem p, bool assignId)
        {
            if (assignId)
            {
                AssignId(p.Pipe);
                p.Pipe.Name = $"{KsoptDefaults.Current.PipeConnectionPrefix} {p.Pipe.Id}";
            }            
            PipesConnection.Add(p.Pipe.Id, p);
            if (!assignId) updateNextId();
        }

        public void Add(ShaftItem s, bool assignId)
        {
            if (assignId)
            {
                // The modulo turns a fake shaft id back into its running index for the name, so
                // offset + 3 becomes "[F] 3". Ordinary ids below the offset pass through
                // unchanged.
                AssignId(s.Shaft, s.Shaft is ConnectionStartShaft);
                string prefix = s.Shaft is ConnectionStartShaft ? "[F] " : "";
                s.Shaft.Name = $"{KsoptDefaults.Current.ShaftNamePrefix} {prefix}{s.Shaft.Id % fakeShaftOffset}";
            }            
            Shafts.Add(s.Shaft.Id, s);
            if (!assignId) updateNextId();
        }

        /// <summary>
        /// Checks pipes, then connection pipes, then shafts, and returns null if none holds the id.
        /// </summary>
        public INetworkItem GetItem(int id)
        {
            INetworkItem el = null;
            if (Pipes.ContainsKey(id)) el = Pipes[id];
            else if (PipesConnection.ContainsKey(id)) el = PipesConnection[id];
            else if (Shafts.ContainsKey(id)) el = Shafts[id];
            return el;
        }

        /// <summary>
        /// PipeItem and ShaftItem must match T exactly, while ConnectionPipeItem also accepts
        /// derived T. Any other T searches only pipes and shafts, and throws NotSupportedException
        /// if neither has the id.
        /// </summary>
        public T GetElement<T>(int id) where T: INetworkItem
        {
            INetworkItem el = null;
            Type t = typeof(T);

            if (t == typeof(PipeItem))
            {
                if (Pipes.ContainsKey(id)) el = Pipes[id];
            }
            else if (typeof(ConnectionPipeItem).IsAssignableFrom(t))
            {
                if (PipesConnection.ContainsKey(id)) el = PipesConnection[id];
            }
            else if (t == typeof(ShaftItem))
            {
                if (Shafts.ContainsKey(id)) el = Shafts[id];
            }
            else
            {
                if (Pipes.ContainsKey(id)) el = Pipes[id];
                else if (Shafts.ContainsKey(id)) el = Shafts[id];
                else throw new NotSupportedException($"Class {t} is not supported in index");
            }
            return (T)el;
        }

        public bool ElementExists(int id)
        {
            return Pipes.ContainsKey(id) || PipesConnection.ContainsKey(id) || Shafts.ContainsKey(id);
        }

        /// <summary>
        /// Yields items lazily: pipes first, then shafts, then connection pipes.
        /// </summary>
        public IEnumerable<INetworkItem> GetAllElements()
        {
            foreach (var item in Pipes.Values) yield return item;
            foreach (var item in Shafts.Values) yield return item;
            foreach (var item in PipesConnection.Values) yield return item;
        }        

        /// <summary>
        /// Only these three exact types are accepted; derived types throw NotSupportedException.
        /// </summary>
        public IEnumerable<T> GetAllElementsOf<T>() where T: INetworkItem
        {
            if (typeof(T) == typeof(PipeItem))
            {
                return Pipes.Values.Cast<T>();
            }
            else if (typeof(T) == typeof(ShaftItem))
            {
                return Shafts.Values.Cast<T>();
            }
            else if (typeof(T) == typeof(ConnectionPipeItem))
            {
                return PipesConnection.Values.Cast<T>();
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// An unknown id is ignored, and NextId is not lowered.
        /// </summary>
        public void RemoveElement(int id)
        {
            Pipes.Remove(id);
            PipesConnection.Remove(id);
            Shafts.Remove(id);
        }

        /// <summary>
        /// Counters are kept, so ids assigned after clearing continue from their old values.
        /// </summary>
        public void DeleteAll()
        {
            Pipes.Clear();
            Shafts.Clear();
            PipesConnection.Clear();
        }
    }
}
