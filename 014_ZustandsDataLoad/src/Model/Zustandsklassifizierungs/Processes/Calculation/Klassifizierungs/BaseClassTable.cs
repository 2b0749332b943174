using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs
{
    public enum FeatureTested { Dichtheit, Standsicherheit, Betriebssicherheit }

    public enum MeasureUnit { NONE, MILIMETER, PERCENT, DEGREE, ANZ }

    /// <summary> Gives the class of a damage from its quantification. </summary>
    public interface IClassifier
    {
        int CalculateTheClass(double q);
    }

    /// <summary>
    /// Class table of one damage code. A table registers its classifiers per feature for lists of
    /// characterisations (Ch1, Ch2 and, for shafts, the shaft areas); GetHandler picks the first
    /// one whose lists hold the given values, for a shaft damage with its area (Area) after them.
    /// A value list shorter than the registration matches on the lists it has; without a
    /// registration the class is 0 (feature not classified).
    /// </summary>
    public abstract class BaseClassTable
    {
        readonly List<(FeatureTested feature, string[][] keys, IClassifier classifier)> handlers
            = new List<(FeatureTested, string[][], IClassifier)>();

        public abstract string GetDescription();
        public abstract Image GetImage();
        public abstract int CalculateClass(Damage d, FeatureTested f);

        /// <summary> Shaft area (Schachtbereich) of the damage being classified, set by ClassTableDecorator. </summary>
        internal string Area { get; set; }

        protected void addHandler(string[] ch1, string[] ch2, FeatureTested f, IClassifier c)
        {
            handlers.Add((f, new[] { ch1, ch2 }, c));
        }

        protected void addHandler(string[] ch1, string[] ch2, string[] areas, FeatureTested f, IClassifier c)
        {
            handlers.Add((f, new[] { ch1, ch2, areas }, c));
        }

        protected IClassifier GetHandler(FeatureTested f, params string[] values)
        {
            if (!string.IsNullOrEmpty(Area))
                values = values.Concat(new[] { Area }).ToArray();
            foreach (var h in handlers)
            {
                if (h.feature != f) continue;
                bool match = true;
                for (int i = 0; i < values.Length && i < h.keys.Length; i++)
                    if (!h.keys[i].Contains(values[i] ?? "")) { match = false; break; }
                if (match) return h.classifier;
            }
            return NotClassified;
        }

        static readonly IClassifier NotClassified = new NoClass();

        class NoClass : IClassifier
        {
            public int CalculateTheClass(double q) { return 0; }
        }
    }
}
