// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Runtime.Overrule: the registry of overrules per RXClass and the global
// Overruling switch. The objects that honour overrules (DatabaseServices) ask GetOverrules<T>(subject).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class Overrule : RXObject
    {
        private static readonly List<KeyValuePair<RXClass, Overrule>> registry = new List<KeyValuePair<RXClass, Overrule>>();

        /// <summary>Registered overrules act only while this is true.</summary>
        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtHead)
        {
            if (targetClass == null || overrule == null) throw new Exception(ErrorStatus.InvalidInput);
            var entry = new KeyValuePair<RXClass, Overrule>(targetClass, overrule);
            if (addAtHead) registry.Insert(0, entry);
            else registry.Add(entry);
        }

        public static bool HasOverrule(RXObject subject, RXClass overruleClass) =>
            subject != null && GetOverrules<Overrule>(subject).Any(o => o.GetRXClass().IsDerivedFrom(overruleClass));

        /// <summary>Overrides may narrow the subjects the overrule applies to.</summary>
        public virtual bool IsApplicable(RXObject overruledSubject) => true;

        /// <summary>The overrules of kind T that apply to the subject now, head first (none while Overruling is off).</summary>
        internal static IEnumerable<T> GetOverrules<T>(RXObject subject) where T : Overrule
        {
            if (!Overruling || subject == null) return Enumerable.Empty<T>();
            RXClass cls = subject.GetRXClass();
            return registry.Where(e => cls.IsDerivedFrom(e.Key)).Select(e => e.Value).OfType<T>()
                .Where(o => o.IsApplicable(subject)).Distinct().ToList();
        }
    }
}
