/*
 * Keeps pipes and shafts in two dictionaries keyed by object name, so a name is unique among pipes
 * and among shafts, but a pipe and a shaft may share it. Lookups by name return null when nothing
 * matches, and GetPipes and GetShafts return the dictionaries' live value collections. Enumeration
 * yields all pipes first, then all shafts.
 */
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Inventories.DataDrawers
{
    /// <summary>
    /// Shafts and pipes=SewageObjects with unique names
    /// </summary>
    public class SewageObjectsCollection : IEnumerable<SewageObject>
    {
        /// <summary>
        /// Pipe is tested before Shaft. A name already held for that kind throws
        /// NotSupportedException, as does any other SewageObject subtype, and a null argument
        /// throws NullReferenceException at o.GetType().
        /// </summary>
        public void AddObject(SewageObject o)
        {
            if (o is Pipe)
            {
                if (!this.pipes.ContainsKey(o.Abwasser.Objektbezeichnung))
                    this.pipes.Add(o.Abwasser.Objektbezeichnung, (Pipe)o);
                else throw new NotSupportedException("Pipe already exists in collection!");
            }
            else if (o is Shaft)
            {
                if (!this.shafts.ContainsKey(o.Abwasser.Objektbezeichnung))
                    this.shafts.Add(o.Abwasser.Objektbezeichnung, (Shaft)o);
                else throw new NotSupportedException("Shaft already exists in collection!");
            }
            else throw new NotSupportedException(string.Format("Object of type {0} is not supported!", o.GetType()));
        }

        public void Clear()
        {
            this.pipes.Clear();
            this.shafts.Clear();
        }

        public IEnumerable<Shaft> GetShafts()
        {
            return this.shafts.Values;
        }
        public IEnumerable<Pipe> GetPipes()
        {
            return this.pipes.Values;
        }

        public Shaft GetShaft(string name)
        {
            if (name == null) return null;
            if (shafts.ContainsKey(name)) return shafts[name];
            return null;
        }

        public Pipe GetPipe(string name)
        {
            // Unlike GetShaft there is no null check here, so a null name makes
            // Dictionary.ContainsKey throw ArgumentNullException.
            if (pipes.ContainsKey(name)) return pipes[name];
            return null;
        }

        private Dictionary<string, Pipe> pipes = new Dictionary<string, Pipe>();
        private Dictionary<string, Shaft> shafts = new Dictionary<string, Shaft>();


        public IEnumerator<SewageObject> GetEnumerator()
        {
            // The Select cast lets the pipe values be concatenated with the shaft values as one
            // SewageObject sequence.
            return pipes.Values.Select(x => (SewageObject)x).Concat(shafts.Values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return pipes.Values.Select(x => (SewageObject)x).Concat(shafts.Values).GetEnumerator();
        }
    }
}
