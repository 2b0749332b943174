using System.Collections.Generic;
using Autotrack.Helpers;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TruckBuilders;

namespace Autotrack.Models.Standards
{
    /// <summary>
    /// The design vehicles of one standard: templates (single units) and the complete vehicles
    /// built from them. Loading replaces that standard's entries in the lists given.
    /// </summary>
    internal static class StandardCatalogue
    {
        /// <summary>
        /// Replaces this version's entries in the given lists. Other versions and user-made
        /// complexes stay.
        /// </summary>
        internal static void Load(StandardVersion version, List<TruckBuilderBase> trucks, List<TrailerBuilderBase> trailers,
            List<ComplexBuilder> complex, List<TruckBuilderBase> newTrucks, List<TrailerBuilderBase> newTrailers,
            List<ComplexBuilder> newComplex)
        {
            // Every version other than 2001 gets " (2020)".
            string suffix = version == StandardVersion.Standard2001 ? " (2001)" : " (2020)";
            // The suffix is appended, so each call must be given fresh builders or the names would
            // grow with every load.
            foreach (var b in newTrucks) { b.Standard = version; b.Name += suffix; }
            foreach (var b in newTrailers) { b.Standard = version; b.Name += suffix; }
            // Removed before adding, so loading a standard again replaces its entries instead of
            // duplicating them.
            trucks.RemoveAll(x => x.Standard == version);
            trucks.AddRange(newTrucks);
            trailers.RemoveAll(x => x.Standard == version);
            trailers.AddRange(newTrailers);

            // Only this version's standard vehicles go. User-made complexes keep their place and
            // Id.
            complex.RemoveAll(x => x.IsStandardVehicle && x.Standard == version);
            // New Ids follow the highest standard Id still present and are never below
            // StartIdStandard. If the other standard holds StartIdStandard up to
            // StartIdStandard+7, these start at StartIdStandard+8.
            int id = ComplexBuilder.StartIdStandard;
            foreach (var c in complex)
                if (c.IsStandardVehicle && c.Id >= id)
                    id = c.Id + 1;
            // Inserted right after the standard vehicles left in the list, in the order given.
            // This keeps standard entries ahead of user entries, provided they were first before.
            int insertAt = complex.FindAll(x => x.IsStandardVehicle).Count;
            foreach (var c in newComplex)
            {
                c.Name += suffix;
                c.Standard = version;
                // The builders inside a complex get the version but not the name suffix. Only the
                // complex's name gets it.
                c.TruckBuilder.Standard = version;
                c.TrailerBuilders.ForEach(x => x.Standard = version);
                c.IsStandardVehicle = true;
                c.Id = id++;
                complex.Insert(insertAt++, c);
            }
        }

        internal static ComplexBuilder Complex(string name, TruckBuilderBase truck, params TrailerBuilderBase[] trailers)
        {
            var c = new ComplexBuilder { Name = name, TruckBuilder = truck };
            c.TrailerBuilders.AddRange(trailers);
            return c;
        }
    }

    public static class Standard2020
    {
        public static void LoadStandard(List<TruckBuilderBase> trucks, List<TrailerBuilderBase> trailers, List<ComplexBuilder> complex)
        {
            double truckTire = TireCalculatorHelper.DefaultTruckTireLength, truckTireW = TireCalculatorHelper.DefaultTruckTireWidth;
            var car = new CarBuilder();
            var van = new VanBuilder();
            var garbage = new GarbageTruckBuilder();
            var lorry = new TruckBoxBuilder();
            var bus = new BusBuilder { Name = "Reisebus" };
            bus.Set(2.85, 6.9, 3.25, 2.55, 45, -3.25, truckTire, truckTireW, RearAxleType.DoubleWheel, RearAxleType.SingleWheelSteerable);
            var tractor = new TruckBuilder();
            var semi = new SemiTrailerBuilder();
            var trailer = new TrailerBuilder();
            var busFront = new BusBuilder { Name = "Gelenkbus" };
            busFront.Set(2.65, 5.98, 3.05, 2.55, 45, -1.45, truckTire, truckTireW);
            var busRear = new BusTrailerBuilder();
            // The templates are separate builder objects from those in the complexes, so the
            // suffix and version set on them do not touch the complexes. "Lastzug" gets a clone of
            // lorry, so it and "Lkw" hold different truck objects.
            StandardCatalogue.Load(StandardVersion.Standard2020, trucks, trailers, complex,
                new List<TruckBuilderBase> { new CarBuilder(), new VanBuilder(), new GarbageTruckBuilder(), new TruckBoxBuilder(), new BusBuilder(), new TruckBuilder() },
                new List<TrailerBuilderBase> { new SemiTrailerBuilder(), new TrailerBuilder(), new LongTrailerBuilder(), new BusTrailerBuilder() },
                new List<ComplexBuilder>
                {
                    StandardCatalogue.Complex("Pkw", car),
                    StandardCatalogue.Complex("Transporter", van),
                    StandardCatalogue.Complex("Müllfahrzeug", garbage),
                    StandardCatalogue.Complex("Lkw", lorry),
                    StandardCatalogue.Complex("Reisebus", bus),
                    StandardCatalogue.Complex("Sattelzug", tractor, semi),
                    StandardCatalogue.Complex("Lastzug", (TruckBuilderBase)lorry.DeepClone(), trailer),
                    StandardCatalogue.Complex("Gelenkbus", busFront, busRear),
                });
        }
    }

    public static class Standard2001
    {
        public static void LoadStandard(List<TruckBuilderBase> trucks, List<TrailerBuilderBase> trailers, List<ComplexBuilder> complex)
        {
            double truckTire = TireCalculatorHelper.DefaultTruckTireLength, truckTireW = TireCalculatorHelper.DefaultTruckTireWidth;
            double carTire = TireCalculatorHelper.DefaultCarTireLength, carTireW = TireCalculatorHelper.DefaultCarTireWidth;
            var car = new CarBuilder();
            car.Set(0.94, 2.7, 1.1, 1.76, 40, -1.1, carTire, carTireW);
            var van = new VanBuilder();
            van.SetDimensionsForStandard2001();
            var garbage = new GarbageTruckBuilder();
            garbage.SetDimensionsForStandard2001();
            var lorry = new TruckBoxBuilder();
            lorry.Set(1.5, 5.3, 2.7, 2.5, 40, -3.1, truckTire, truckTireW, RearAxleType.DoubleWheel);
            var bus = new BusBuilder { Name = "Reisebus" };
            bus.Set(2.7, 6.0, 3.3, 2.5, 45, -3.3, truckTire, truckTireW, RearAxleType.DoubleWheel);
            var tractor = new TruckBuilder();
            tractor.Set(1.43, 3.8, 0.95, 2.5, 40, 0.53, truckTire, truckTireW, RearAxleType.DoubleWheel);
            var semi = new SemiTrailerBuilder();
            semi.Set(1.6, 7.7, 4.1, 2.5, -4.1, RearAxleType.SingleWheel, RearAxleType.SingleWheel, RearAxleType.SingleWheel);
            var trailer = new TrailerBuilder();
            trailer.Set(1.0, 4.5, 2.1, 2.5, -2.1, RearAxleType.SingleWheel);
            var busFront = new BusBuilder { Name = "Gelenkbus" };
            busFront.Set(2.6, 5.9, 3.0, 2.5, 45, -1.5, truckTire, truckTireW);
            var busRear = new BusTrailerBuilder();
            busRear.Set(-1.2, 5.8, 2.9, 2.5, -2.9, RearAxleType.DoubleWheel);
            StandardCatalogue.Load(StandardVersion.Standard2001, trucks, trailers, complex,
                new List<TruckBuilderBase> { car, van, garbage, lorry, bus, tractor }.ConvertAll(x => (TruckBuilderBase)x.DeepClone()),
                new List<TrailerBuilderBase> { semi, trailer, busRear }.ConvertAll(x => (TrailerBuilderBase)x.DeepClone()),
                new List<ComplexBuilder>
                {
                    StandardCatalogue.Complex("Pkw", car),
                    StandardCatalogue.Complex("Transporter", van),
                    StandardCatalogue.Complex("Müllfahrzeug", garbage),
                    StandardCatalogue.Complex("Lkw", lorry),
                    StandardCatalogue.Complex("Reisebus", bus),
                    StandardCatalogue.Complex("Sattelzug", tractor, semi),
                    StandardCatalogue.Complex("Lastzug", (TruckBuilderBase)lorry.DeepClone(), trailer),
                    StandardCatalogue.Complex("Gelenkbus", busFront, busRear),
                });
        }
    }
}
