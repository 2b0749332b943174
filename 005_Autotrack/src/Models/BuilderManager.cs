/*
 * Keeps three in-memory lists of vehicle builders: truck templates, trailer templates, and complex
 * builders that combine them. It exposes each list as a sequence. Complex builders get their ids
 * from getComplexId and are inserted at the position equal to the number of standard builders.
 * Deleting a builder first removes every vehicle the factory reports for it. ResetToDefaults and
 * LoadStandard2001 fill the lists from the 2020 and 2001 standards. Equality compares list sizes
 * and then name-matched items, and BuilderForExport carries only the non-standard complex builders
 * out of one manager and into another.
 */
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleModels;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models
{
    [Serializable()]
    public class BuilderManager
    {
        private List<TruckBuilderBase> templateTrucks { get; } = new List<TruckBuilderBase>();
        private List<TrailerBuilderBase> templateTrailers { get; } = new List<TrailerBuilderBase>();
        /// <summary>
        /// Complex builders; the insert index used by AddComplexBuilder and ReplaceComplex assumes
        /// the standard ones sit at the front of this list.
        /// </summary>
        private List<ComplexBuilder> customBuilders { get; } = new List<ComplexBuilder>();


        public IEnumerable<TruckBuilderBase> TemplateTrucks => templateTrucks;
        public IEnumerable<TrailerBuilderBase> TemplateTrailers => templateTrailers;
        public IEnumerable<ComplexBuilder> CustomBuilders => customBuilders;

        /// <summary>
        /// Throws InvalidOperationException when no builder has the id, because First is used
        /// rather than FirstOrDefault.
        /// </summary>
        public ComplexBuilder GetComplexBuilder(int id) => customBuilders.First(x => x.Id == id);

        /// <summary>
        /// Guards the id lookup and insert in AddComplexBuilder so two concurrent adds cannot pick
        /// the same free id.
        /// </summary>
        private object nameAssigningLock = new object();

        /// <summary>
        /// Standard builders take ids from 1 and custom ones from 100. The lowest id from that
        /// start which no builder uses is returned, whatever the list order.
        /// </summary>
        private int getComplexId(bool isStandard)
        {
            int idToReturn = isStandard ? ComplexBuilder.StartIdStandard : ComplexBuilder.StartIdNonStandard;
            while (customBuilders.Any(x => x.Id == idToReturn))
                idToReturn++;
            return idToReturn;
        }

        public void AddComplexBuilder(ComplexBuilder builder)
        {
            lock (nameAssigningLock)
            {
                // The id is taken and the builder inserted under one lock, so the id is still free
                // when the builder lands in the list.
                int newId = getComplexId(builder.IsStandardVehicle);
                builder.Id = newId;
                // With [S1, S2, C1] the count is 2, giving [S1, S2, new, C1]: a standard builder
                // goes after the last standard one and a custom one before the first custom one,
                // provided the standard ones are already at the front.
                var firstStandard = customBuilders.Count(x => x.IsStandardVehicle);
                customBuilders.Insert(firstStandard, builder);
            }
        }

        public ComplexBuilder Duplicate(ComplexBuilder builder)
        {
            // The copy, not the source, is marked non-standard, so it draws an id from the custom
            // range and can later be deleted.
            var result = (ComplexBuilder)builder.DeepClone();
            result.Standard = StandardVersion.NotStandard;
            result.IsStandardVehicle = false;
            AddComplexBuilder(result);
            return result;
        }

        public void ReplaceComplex(ComplexBuilder builder)
        {
            // Builders are matched by Name, not Id; the first match wins.
            var index = customBuilders.FindIndex(x => x.Name == builder.Name);
            // The new id is computed while the old builder is still in the list, so the old id
            // counts as taken and the replacement gets a different one.
            builder.Id = getComplexId(builder.IsStandardVehicle);
            if (index >= 0)
            {
                // Delete removes the old builder and every vehicle built from it; the replacement
                // then takes the same list position.
                Delete(customBuilders[index]);
                customBuilders.Insert(index, builder);
            }
            else
            {
                // With no name match, a standard builder goes after the existing standard ones and
                // a custom one at the end.
                if (builder.IsStandardVehicle)
                {
                    var firstStandard = customBuilders.Count(x => x.IsStandardVehicle);
                    customBuilders.Insert(firstStandard, builder);
                }
                else
                    customBuilders.Add(builder);
            }
        }

        public void Delete(ComplexBuilder builder)
        {
            // Standard builders are refused before anything is changed, so their vehicles are not
            // removed either.
            if (builder.IsStandardVehicle)
                throw new MyExceptions.NotSupportedException("Standard vehicle \"" + builder.Name + "\" can't be deleted!");

            //Delete any instances created with this builder
            var factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            // Vehicles go before the builder itself; a null result from the factory means there is
            // nothing to remove.
            var vehicles = factory.GetBuilderVehicles(builder);
            if (vehicles != null)
                foreach (var vehicle in vehicles)
                    factory.DeleteComplexVehicle(vehicle);

            customBuilders.Remove(builder);
        }

        public void ResetToDefaults(bool reloadTemplates, bool reloadCustom)
        {
            // Each real list is passed only when its flag is set, otherwise a new throwaway list,
            // so the loader's output for a disabled group is discarded and the manager's list is
            // not touched.
            Standard2020.LoadStandard(reloadTemplates ? templateTrucks : new List<TruckBuilderBase>(), reloadTemplates ? templateTrailers : new List<TrailerBuilderBase>(), reloadCustom ? customBuilders : new List<ComplexBuilder>());
            // The 2001 templates follow the same flag, but custom builders are never loaded from
            // the 2001 standard here.
            LoadStandard2001(reloadTemplates, false);
        }


        public void LoadStandard2001(bool loadTemplates, bool loadCustom)
        {
            Standard2001.LoadStandard(loadTemplates ? templateTrucks : new List<TruckBuilderBase>(), loadTemplates ? templateTrailers : new List<TrailerBuilderBase>(), loadCustom ? customBuilders : new List<ComplexBuilder>());
        }

        public override bool Equals(object obj)
        {
            if (!(obj is BuilderManager mgr))
                return false;

            // Sizes are compared first because listEqual only walks the first list and would miss
            // extra items in the second.
            if (this.templateTrailers.Count != mgr.templateTrailers.Count)
                return false;
            if (this.templateTrucks.Count != mgr.templateTrucks.Count)
                return false;
            if (this.customBuilders.Count != mgr.customBuilders.Count)
                return false;

            if (!listEqual(this.templateTrailers, mgr.templateTrailers, (a, b) => a.Name == b.Name))
                return false;

            if (!listEqual(this.templateTrucks, mgr.templateTrucks, (a, b) => a.Name == b.Name))
                return false;

            if (!listEqual(this.customBuilders, mgr.customBuilders, (a, b) => a.Name == b.Name))
                return false;

            return true;
        }

        /// <summary>
        /// For each item of list1, finds the first item of list2 that equalName matches and
        /// requires item1.Equals of it. Since list2 is never walked on its own, callers check
        /// counts first, and duplicate names in list2 are only reached through their first
        /// occurrence.
        /// </summary>
        internal static bool listEqual<T>(IEnumerable<T> list1, IEnumerable<T> list2, Func<T, T, bool> equalName) where T : class
        {
            foreach (var item1 in list1)
            {
                var item2 = list2.FirstOrDefault(x => equalName(item1, x));
                if (!item1.Equals(item2))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal managers with equal hashes whatever Equals compares,
            // with all instances sharing one hash.
            return 0;
        }
    }

    [Serializable()]
    public class BuilderForExport
    {
        public IEnumerable<ComplexBuilder> Complex { get; set; }

        public void LoadFrom(BuilderManager mgr)
        {
            // Only non-standard builders are exported, copied into a new list at this moment.
            Complex = mgr.CustomBuilders.Where(x => !x.IsStandardVehicle).ToList();
        }

        public void AddTo(BuilderManager mgr)
        {
            // Each imported builder goes through AddComplexBuilder, so it gets a fresh free id and
            // its exported id is overwritten.
            foreach (var complex in Complex)
                mgr.AddComplexBuilder(complex);
        }
    }
}
