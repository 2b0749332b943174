using System.Collections.Generic;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;

namespace Autotrack.Views.UserControls.ComplexVehicleModels
{
    /// <summary>
    /// The parts of one complex vehicle in edit: the truck, then its trailers.
    /// </summary>
    public class ViewModel
    {
        public ComplexBuilder ComplexBuilder { get; }

        public List<IVehicleBuilder> AllBuilders
        {
            get
            {
                var list = new List<IVehicleBuilder>();
                if (ComplexBuilder.TruckBuilder != null)
                    list.Add(ComplexBuilder.TruckBuilder);
                list.AddRange(ComplexBuilder.TrailerBuilders);
                return list;
            }
        }

        public ViewModel(ComplexBuilder builder)
        {
            ComplexBuilder = builder;
        }

        /// <summary>
        /// Appends a copy of a trailer template the user picks.
        /// </summary>
        public void AddVehicle()
        {
            var trailer = pick(false);
            if (trailer != null)
                ComplexBuilder.TrailerBuilders.Add((TrailerBuilderBase)trailer);
        }

        /// <summary>
        /// Puts a copy of a picked template (truck for the truck, else trailer) in place of b;
        /// null when nothing was picked.
        /// </summary>
        public IVehicleBuilder ReplaceVehicle(IVehicleBuilder b)
        {
            bool isTruck = ReferenceEquals(b, ComplexBuilder.TruckBuilder);
            var picked = pick(isTruck);
            if (picked == null)
                return null;
            if (isTruck)
                ComplexBuilder.TruckBuilder = (TruckBuilderBase)picked;
            else
                ComplexBuilder.TrailerBuilders[ComplexBuilder.TrailerBuilders.IndexOf((TrailerBuilderBase)b)] = (TrailerBuilderBase)picked;
            return picked;
        }

        /// <summary>
        /// The truck stays; a trailer is removed.
        /// </summary>
        public void RemoveVehicle(IVehicleBuilder b)
        {
            if (b is TrailerBuilderBase t)
                ComplexBuilder.TrailerBuilders.Remove(t);
        }

        private IVehicleBuilder pick(bool truck)
        {
            var win = new SelectBuilderWindow();
            if (truck) win.InitializeTemplateTrucks();
            else win.InitializeTemplateTrailers();
            if (!win.ShowDialog().GetValueOrDefault())
                return null;
            return (IVehicleBuilder)win.SelectedBuilder.DeepClone();
        }
    }
}
