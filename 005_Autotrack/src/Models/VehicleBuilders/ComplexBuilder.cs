/*
 * Describes a vehicle combination as one truck builder followed by an ordered list of trailer
 * builders, with a name, description and block name that notify on change. GetTotalLength adds up
 * each builder's length, telling each whether it is the truck and whether anything follows it.
 * PrepareCreate passes every builder its predecessor in order before vehicles are created.
 * Equality compares only the builders, and DeepClone copies the whole combination through
 * Serializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleBuilders.Builders;
using MyUtilities.Extensions;
using Newtonsoft.Json;

namespace Autotrack.Models.VehicleBuilders
{
    [Serializable]
    public class ComplexBuilder : IBuilder, INotifyPropertyChanged
    {
        public const int UnsetId = -1;

        public const int StartIdStandard = 1;
        public const int StartIdNonStandard = 100; // make sure it is big enough
        private string blockName;

        [JsonIgnore]
        public int Id { get; set; }
        [JsonIgnore]
        public bool IsStandardVehicle { get; set; }

        public StandardVersion Standard { get; set; } = StandardVersion.NotStandard;


        /// <summary>
        /// Set the name before IsStandardVehicle becomes true; afterwards every assignment throws.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (IsStandardVehicle) throw new NotSupportedException("Standard vehicle name can't be changed.");
                name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to Name while no block name has been set.
        /// </summary>
        public string BlockName
        {
            get => blockName ?? Name;
            set => blockName = value;
        }
        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged();
            }
        }

        public TruckBuilderBase TruckBuilder { get; set; }

        [JsonProperty]
        private List<TrailerBuilderBase> _TrailerBuilders = new List<TrailerBuilderBase>();
        [JsonIgnore]
        public List<TrailerBuilderBase> TrailerBuilders => _TrailerBuilders;
        private string name = "";
        private string description = "";

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Truck length is read with (false, trailers present), each trailer with (true, another
        /// trailer follows); for a truck with two trailers: (false, true), (true, true), (true,
        /// false). A missing truck adds 0.
        /// </summary>
        public double GetTotalLength()
        {
            double total = 0;
            total +=
                TruckBuilder?.Dimensions.GetLength(false, _TrailerBuilders.Any()) ?? 0;
            for (int i = 0; i < _TrailerBuilders.Count; i++)
            {
                var tr = _TrailerBuilders[i];
                total += tr.Dimensions.GetLength(true, i + 1 < _TrailerBuilders.Count);
            }
            return total;
        }
        /// <summary>
        /// Names, descriptions, block names, standard and ids are ignored; trailers must match
        /// pairwise in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (!(obj is ComplexBuilder cb))
                return false;

            if ((TruckBuilder == null) != (cb.TruckBuilder == null))
                return false;
            if (TruckBuilder != null && !TruckBuilder.Equals(cb.TruckBuilder))
                return false;
            if (TrailerBuilders.Count != cb.TrailerBuilders.Count) return false;
            for (int i = 0; i < TrailerBuilders.Count; i++)
            {
                var tBuilder = _TrailerBuilders[i];
                var tcBuilder = cb._TrailerBuilders[i];
                if (!tBuilder.Equals(tcBuilder))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// TruckBuilder must be set; the truck gets null and each trailer the builder directly in
        /// front of it, so BeforeCreate can adapt to its predecessor.
        /// </summary>
        public void PrepareCreate()
        {
            var truckBuilder = TruckBuilder;
            truckBuilder.BeforeCreate(null);
            BuilderBase currentBuilder = truckBuilder;
            foreach (var builder in TrailerBuilders)
            {
                builder.BeforeCreate(currentBuilder);
                currentBuilder = builder;
            }
        }
        public override int GetHashCode()
        {
            // A constant hash stays consistent with the content-based Equals, also while the
            // builder is edited (trailers added or removed) inside a list or selection.
            return 0;
        }

        /// <summary>
        /// The copy comes from Serializer.Clone, so properties marked JsonIgnore, such as Id and
        /// IsStandardVehicle, are not carried over if that serializer honours the attribute.
        /// </summary>
        public IBuilder DeepClone()
        {
            return Serializer.Clone(this);
        }
    }
}
