namespace Autotrack.Models
{
    using Autotrack.Models.Drawing;
    using Autotrack.Models.Drawing.VehicleDrawers;
    using Autotrack.Models.VehicleBuilders;
    using Autotrack.Models.VehicleBuilders.Builders;
    using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
    using Autotrack.Models.VehicleBuilders.Builders.TruckBuilders;
    using Autotrack.Models.VehicleModels;
    using MyUtilities.Geometry;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps every complex vehicle built here, grouped by the builder that made it, along with the
    /// drawers of each part. Builders are matched by reference, so two builders with equal names
    /// are still tracked apart.
    /// </summary>
    public class ComplexBuilderFactory
    {
        public bool IsMarkVehicle { get; set; } = false;

        private class ComplexVehicleInstance
        {
            public ComplexVehicle CVehicle { get; set; }

            /// <summary>
            /// One entry per part, in the same order as the parts of CVehicle: the truck first,
            /// then each trailer.
            /// </summary>
            public List<Tuple<Vehicle, List<VehicleDrawer>>> Drawers { get; } =
                new List<Tuple<Vehicle, List<VehicleDrawer>>>();

            /// <summary>
            /// Filled in parallel with Drawers, so every part starts with an empty list. Callers
            /// adding or removing drawers for a part need that part's entry to exist.
            /// </summary>
            public List<Tuple<Vehicle, List<NonVehicleDrawer>>> OtherDrawers { get; } =
                new List<Tuple<Vehicle, List<NonVehicleDrawer>>>();
        }

        private class ComplexBuilderVehicles
        {
            public ComplexBuilder Builder { get; set; }
            public List<ComplexVehicleInstance> Instances { get; }

            public ComplexBuilderVehicles(ComplexBuilder builder)
            {
                this.Builder = builder;
                Instances = new List<ComplexVehicleInstance>();
            }
        }

        private List<ComplexBuilderVehicles> builders { get; } =
            new List<ComplexBuilderVehicles>();

        public int GetBuilderInstancesCount(ComplexBuilder builder) =>
            builders.FirstOrDefault(x => ReferenceEquals(x.Builder, builder))?.Instances.Count ?? 0;

        /// <summary>
        /// Matches with Equals, while getSingle and DeleteComplexVehicle match by reference, so the
        /// two lookups may give different answers for equal but distinct vehicles.
        /// </summary>
        public ComplexBuilder GetBuilder(ComplexVehicle vehicle)
        {
            foreach (var x in builders)
                if (x.Instances.Exists(x => x.CVehicle.Equals(vehicle)))
                    return x.Builder;

            return null;
        }

        /// <summary>
        /// Returns the first builder with this name, or null. Only builders that still have at
        /// least one instance are in the list.
        /// </summary>
        public ComplexBuilder GetBuilder(string name)
        {
            foreach (var builderVehicles in builders)
                if (builderVehicles.Builder.Name == name)
                    return builderVehicles.Builder;
            return null;
        }

        public ComplexVehicle GetComplexVehicle(string name)
        {
            foreach (var builderVehicles in builders)
                foreach (var vehicle in builderVehicles.Instances)
                    if (vehicle.CVehicle.Name == name)
                        return vehicle.CVehicle;
            return null;
        }


        /// <summary>
        /// Returns null, not an empty list, when the builder has no instances.
        /// </summary>
        public IEnumerable<ComplexVehicle> GetBuilderVehicles(ComplexBuilder builder) =>
            builders.FirstOrDefault(x => builder == x.Builder) is {} b ? b.Instances.Select(x => x.CVehicle).ToList() : null;

        public ComplexVehicle GetComplexVehicle(Vehicle vehicle)
        {
            foreach (var builderVehicles in builders)
            {
                var x = builderVehicles
                    .Instances
                    .FirstOrDefault(x => x.CVehicle.Contains(vehicle));

                if (x != null) return x.CVehicle;
            }

            return null;
        }

        public void AddDrawers(ComplexVehicle cv, Vehicle v, params NonVehicleDrawer[] drawer)
        {
            var x = getSingle(cv);

            // Unlike DeleteComplexVehicle, this throws when the vehicle is not registered here.
            if (x is null) throw new NullReferenceException(
                $"Complex vehicle ({cv.Name}) instance of {cv.Count} vehicles was not found!");

            var t = x.OtherDrawers.FirstOrDefault(x => x.Item1 == v);

            if (t is null) throw new NullReferenceException(
                "Vehicle in ComplexVehicle (" + cv.Name + ") was not found!");

            t.Item2.AddRange(drawer);

            // The tracked lists and the DrawManager are updated together, so they stay in step for
            // the same drawers.
            var drawMan = (DrawManager)myPlugin.DI.Get(typeof(DrawManager));
            drawMan.AddDrawers(cv, drawer.ToArray());
        }

        public void RemoveNonVehicleDrawer(ComplexVehicle cv, Vehicle v, NonVehicleDrawer drawer)
        {
            var x = getSingle(cv);

            if (x is null) throw new NullReferenceException(
                $"Complex vehicle ({cv.Name}) instance of {cv.Count} vehicles was not found!");

            var t = x.OtherDrawers.FirstOrDefault(x => x.Item1 == v);

            if (t is null) throw new NullReferenceException(
                "Vehicle in ComplexVehicle (" + cv.Name + ") was not found!");

            t.Item2.Remove(drawer);

            var drawMan = (DrawManager)myPlugin.DI.Get(typeof(DrawManager));
            drawMan.DeleteDrawers(cv, drawer);
        }

        /// <summary>
        /// Removes all nonvehicle drawers of a complex vehicle or only
        /// those of a specific vehicle in the complex vehicle.
        /// </summary>
        /// 
        /// <param name="cv">The complextVehicle.</param>
        /// <param name="v">
        /// Optional vehicle parameter if one wants the delete only nonvehicle drawer
        /// for a specific vehicle in the complexVehicle.
        /// </param>
        public void RemoveNonVehicleDrawers(ComplexVehicle cv, Vehicle v = null)
        {
            // The drawers are collected before the lists are cleared, because clearing first would
            // leave nothing to pass to the DrawManager.
            var toDelete = new List<NonVehicleDrawer>();

            var x = getSingle(cv);

            if (x is null) throw new NullReferenceException(
                $"Complex vehicle ({cv.Name}) instance of {cv.Count} vehicles was not found!");

            if (v == null)
            {
                // Remove all nonvehicle drawers without a vehicle specifier.
                toDelete.AddRange(x.OtherDrawers.SelectMany(x => x.Item2));

                // Clear all instances of their nonvehicle drawers
                x.OtherDrawers.ForEach(x => x.Item2.Clear());
            }
            else
            {
                var t = x.OtherDrawers.FirstOrDefault(x => x.Item1 == v);

                if (t is null) throw new NullReferenceException(
                    "Vehicle in ComplexVehicle (" + cv.Name + ") was not found!");

                toDelete.AddRange(t.Item2);

                t.Item2.Clear();
            }

            var drawMan = (DrawManager)myPlugin.DI.Get(typeof(DrawManager));
            drawMan.DeleteDrawers(cv, toDelete.ToArray());
        }

        public void DeleteComplexVehicle(ComplexVehicle cv)
        {
            var p = getSingle(cv);

            if (p is null) return;

            var drawMan = (DrawManager)myPlugin.DI.Get(typeof(DrawManager));
            drawMan.DeleteDrawers(cv);

            // Only the first matching instance is removed. The method then returns as soon as any
            // builder group becomes empty, so later groups are not searched after that point.
            for (int i = 0; i < builders.Count; i++)
            {
                var x = builders[i];
                for (int j = 0; j < x.Instances.Count; j++)
                {
                    var y = x.Instances[j];
                    if (ReferenceEquals(cv, y.CVehicle))
                    {
                        x.Instances.RemoveAt(j);
                        break;
                    }
                }

                if (x.Instances.Count == 0)
                {
                    builders.RemoveAt(i);
                    return;
                }
            }
        }

        public ComplexVehicle CreateClone(ComplexVehicle vehicle, ComplexBuilder cb)
        {
            // Copies each part's direction, with the truck's front point as the anchor, so the
            // clone gets the same pose under the builder given as cb.
            var directions = new List<Vector2d>();
            Point2d po = default;
            foreach (var v in vehicle)
            {
                if (directions.Count == 0) po = v.Position.FrontPoint;

                directions.Add(v.Position.Direction);
            }

            return CreateInstance(cb, po, directions.ToArray());
        }

        public ComplexVehicle CreateInstance(ComplexBuilder cb, Point2d initialPosition,
            params Vector2d[] initialDirection)
        {
            cb.PrepareCreate();

            // A multi-trailer builder adds an extra part, so this count can fall short of the
            // number of parts. That is why extra directions are padded on below.
            var trailerCount = cb.TrailerBuilders.Sum(x => x.NumberOfBuilders);

            var dirs = initialDirection.ToList();
            // Pads the list with the first direction, or the Y axis if none was given. Missing
            // trailer directions then default to straight in line, and the enumerator always has
            // enough items.
            var turn = Enumerable.Any(initialDirection) ? initialDirection[0] : Vector2d.YAxis;
            dirs.AddRange(Enumerable.Repeat(turn, trailerCount + 1));
            dirs = dirs.Select(x => x.GetUnitVector()).ToList();

            var builders = new List<(TrailerBuilderBase Builder, Vector2d Direction)>
            {
                (new TrailerBuilder(), Vector2d.YAxis)
            };

            // The list starts with a placeholder entry that is cleared at once, so it only serves
            // to fix the tuple type.
            builders.Clear();

            var dirEnum = dirs.GetEnumerator();
            
            // Front axle
            dirEnum.MoveNext();

            for (int i = 0; i < cb.TrailerBuilders.Count; i++)
            {
                dirEnum.MoveNext();
                var x = cb.TrailerBuilders[i];
                // A multi-trailer builder takes two directions: its AdditionalBuilder gets the
                // current one and comes first, then the builder itself gets the next.
                if (x is IMultiTrailerBuilder mtb)
                {
                    builders.Add((mtb.AdditionalBuilder, dirEnum.Current));
                    dirEnum.MoveNext();
                }

                builders.Add((x, dirEnum.Current));
            }

            var dim = cb.TruckBuilder.Dimensions.Clone();

            var cVehPos =
                cb.TruckBuilder.CreatePosition(dim, dirs[0], initialPosition);
            var geo = cb.TruckBuilder.GetGeometry();
            var cVeh = cb.TruckBuilder.CreateVehicle(geo, cVehPos);

            var direction = dirs[0];

            // Lenker - der Punkt um welchen sich das LKW-Seitenteil dreht.
            var linkPoint = initialPosition.Add(direction *
                (-dim.WheelBase + dim.RearAttachDistance));

            var vehicles = new List<Vehicle>();

            // Place that vehicles like trailes etc...
            for (int i = 0; i < builders.Count; i++)
            {
                var (builder, vehDirection) = builders[i];

                // Each trailer's position starts from the previous link point and its own
                // direction. The next link point then moves back along the direction its position
                // actually has.
                direction = vehDirection;
                dim = builder.Dimensions.Clone();

                var position = builder.CreatePosition(dim, direction, linkPoint);
                geo = builder.GetGeometry();
                var veh = builder.CreateVehicle(geo, position);

                vehicles.Add(veh);

                // Den LKW-Teil (Aufleger etc...) um dies hinten-vorne-Achsendifferenz verschieben
                linkPoint = linkPoint.Add(position.Direction * -(dim.WheelBase - dim.RearAttachDistance));
            }

            var completeVehicles = new List<Vehicle> {cVeh};
            completeVehicles.AddRange(vehicles);

            var complexVeh = new ComplexVehicle(completeVehicles);
            complexVeh.Name = cb.Name;

            // Create and add truck drawer(s)!
            var truckDrawer =
                cb.TruckBuilder.CreateDrawer(cVeh, builders.Any(), null);

            // The truck axles are spaced from the truck's own dimensions, since dim may by now
            // hold the last trailer's dimensions.
            AddFrontAxles(truckDrawer, cb.TruckBuilder.FrontAxlesCount, cVeh.Dimensions);
            AddRearAxles(truckDrawer, cb.TruckBuilder.RearAxles, cVeh.Dimensions);

            var cvi = new ComplexVehicleInstance()
            {
                CVehicle = complexVeh
            };

            var vehicleDrawers = new List<VehicleDrawer>();

            // Add the corresponding vehichle drawer to his vehicle
            // i.e. truckdrawer <=> truck vehicle
            // i.e. trailerdrawer <=> truckdrawer
            cvi.Drawers.Add(
                new Tuple<Vehicle, List<VehicleDrawer>>(cVeh, new List<VehicleDrawer>() {truckDrawer}));

            cvi.OtherDrawers.Add(
                new Tuple<Vehicle, List<NonVehicleDrawer>>(cVeh, new List<NonVehicleDrawer>()));

            vehicleDrawers.Add(truckDrawer);

            // Iterate all "pleaceholder" vehicles + builders
            for (int i = 0; i < builders.Count; i++)
            {
                // Get all necessary stuffs.
                var builder = builders[i].Builder;
                var vehicle = vehicles[i];

                // Create a complextrailer drawer
                var trailerDrawer = builder.CreateDrawer(vehicle,
                    i + 1 < builders.Count,
                    (i == 0) ? cVeh : vehicles[i - 1]);

                // Add the complextrailer's axles.
                AddRearAxles(trailerDrawer, builder.RearAxles, vehicle.Dimensions);

                // Add the corresponding drawer to its complextrailer
                // ie. Trailerdrawer<=>Trailer - Vehicle

                cvi.Drawers.Add(
                    new Tuple<Vehicle, List<VehicleDrawer>>(vehicle, new List<VehicleDrawer>() {trailerDrawer}));

                cvi.OtherDrawers.Add(
                    new Tuple<Vehicle, List<NonVehicleDrawer>>(vehicle, new List<NonVehicleDrawer>()));

                vehicleDrawers.Add(trailerDrawer);
            }

            var cbvehicles = this.builders.FirstOrDefault(x => ReferenceEquals(x.Builder, cb));
            if (cbvehicles == null)
            {
                cbvehicles = new ComplexBuilderVehicles(cb);
                this.builders.Add(cbvehicles);
            }

            cbvehicles.Instances.Add(cvi);

            // Drawers are handed to the DrawManager in part order, and the colour step below
            // indexes vehicleDrawers by that same order.
            var drawMan = (DrawManager) myPlugin.DI.Get(typeof(DrawManager));
            drawMan.AddDrawers(complexVeh, vehicleDrawers);

            // Color!
            var set = (GlobalSettings) myPlugin.DI.Get(typeof(GlobalSettings));

            if (set.FillType != VehicleFillType.None)
            {
                for (int i = 0; i < complexVeh.Count; i++)
                {
                    var vehicle = complexVeh[i];
                    var color = IsMarkVehicle ? set.ColorSettings.Mark : set.ColorSettings.Vehicle;
                    // The index and part count are passed along, so each drawer can vary its
                    // colour by position in the chain.
                    vehicleDrawers[i].AssignColor(color, i, complexVeh.Count);
                }
            }

            return complexVeh;
        }

        private ComplexVehicleInstance getSingle(ComplexVehicle cv)
        {
            foreach (var cbv in builders)
            {
                var y = cbv.Instances.FirstOrDefault(y =>
                    ReferenceEquals(cv, y.CVehicle));

                if (y is not null) return y;
            }

            return null;
        }

        private static void AddRearAxles(VehicleDrawer drawer, IReadOnlyList<RearAxleType> rearAxles,
            Dimensions dimension)
        {
            var axleOffsets = AxleOffset(rearAxles.Count, dimension.RearTireLength);
            for (int i = 0; i < axleOffsets.Length; i++)
            {
                var o = axleOffsets[i];
                var ra = rearAxles[i];
                switch (ra)
                {
                    case RearAxleType.SingleWheel:
                        drawer.AddRearAxle(o);
                        break;
                    
                    case RearAxleType.SingleWheelSteerable:
                        drawer.AddRearAxleSteerable(o);
                        break;
                    
                    case RearAxleType.DoubleWheel:
                        drawer.AddRearAxle(o, true);
                        break;
                }
            }
        }

        private static void AddFrontAxles(VehicleDrawer drawer, int axleCount,
            Dimensions dimensions)
        {
            var axleOffsets = AxleOffset(axleCount, dimensions.FrontTireLength);

            for (int i = 0; i < axleOffsets.Length; i++)
            {
                var offset = axleOffsets[i];
                drawer.AddFrontAxle(offset);
            }
        }

        /// <summary>
        /// Returns the axle offsets from the reference axle. axleToAxle adds 30% of the wheel
        /// length as a gap. For a count below 1 it is treated as one axle, which gives {0}.
        /// </summary>
        public static double[] AxleOffset(int numberOfAxles, double wheelLength)
        {
            double axleToAxle = wheelLength * 0.3;

            numberOfAxles = (numberOfAxles < 1) ? 1 : numberOfAxles;

            // Berechne das Abstand einer einzelnen Achse zur Referenz-
            // Achse (die Achse, die immer im Ursprung zu finden ist)

            // Das Array dient zur Speicherung aller Achsenversätze.
            double[] values = new double[numberOfAxles];

            // Im Falle einer geraden Zahl sind die Angaben etwas anders
            // als bei einer nicht-geraden Zahl

            int curInx, lastLimit;
            // For an even count the offsets are half steps. With 2 axles and a wheel length of 1,
            // the step is 1.3 and the result is {0.65, -0.65}.
            switch (numberOfAxles % 2)
            {
                // Wenn eine gerade Zahl von Achsen vorhanden ist
                case 0:
                {
                    // Jede Achse hat vom Ursprung ein Abstand von 
                    // (Länge des Rades + einem klein bisschen Platz für den
                    // Kontakt zwischen den Achsen) * eine ungerade Zahl 
                    // (\.0;.5;1.5;2.5;..etc.) Deswegen speichert der Autor 
                    // 'restInx' als aktueller Wert und 'axleToAxle' als Faktor 
                    // im weiteren Verlauf des Programmes hinzu.

                    var restInx = numberOfAxles / 2;
                    double factor = 0.5, axleTemp = 1.0;

                    // Beachte: Da der Benutzer die Achsen von hinten mit einzeichnen
                    // will, muss dies für das Array berücksichtigt werden und rückwerts 
                    // iteriert werden.
                    for(restInx-- ; restInx >= 0; restInx--)
                    {
                        // Berechne nun den Abstand im aktuellen Schleifendurchlauf.
                        values[restInx] = (wheelLength + axleToAxle) * factor;

                        // Im nächsten Durchlauf muss dieser mit dem Faktor 1 addiert
                        // werden, damit der "ungerade zahl bezogene Abstandfaktor"
                        // erziehlt werden kann.
                        factor += axleTemp;
                    }

                    break;
                }
                // For an odd count the middle axle sits at 0. With 3 axles and a wheel length of
                // 1, the result is {1.3, 0, -1.3}.
                case 1:
                {
                    // Jede Achse hat vom Ursprung ein Abstand von: 
                    // (Länge des Rades + eine klein bisschen Platz für den
                    // Kontakt zwischen den Achsen)* eine Zahl (0;1;2;3;etc.)
                    // Deswegen speichert der Autor 'restInx' als aktueller Wert
                    // und 'axleToAxle' als Faktor im weiteren Verlauf des 
                    // Programmes hinzu.
                    int restInx = (numberOfAxles - 1) / 2;
                    double factor = 1.0, axleTemp = 1.0;

                    // Beachte: Da der Benutzer die Achsen von hinten mit einzeichnen
                    // will, muss dies für das Array berücksichtigt werden und rückwerts 
                    // iteriert werden.

                    // Die mittlere Achse ist NULL, wie gewollt.
                    values[restInx] = 0.0;

                    for(restInx-- ; restInx >= 0; restInx--)
                    {
                        // Berechne nun den Abstand im aktuellen Schleifendurchlauf.
                        values[restInx] = (wheelLength + axleToAxle) * factor;

                        // Im nächsten Durchlauf muss dieser mit dem Faktor 1 addiert
                        // werden, damit der "gerade zahl bezogene Abstandfaktor"
                        // erziehlt werden kann.
                        factor += axleTemp;
                    }

                    break;
                }
            }

            // Nachfolgende Teil dreht das Array um, d.h. mittlere Element der Achsenzahl
            // wird rausgerechnet. Das muss so gemacht werden, da die unteren Funktion
            // nur die Länge der angegebenen Achse bekommt, jedoch nicht die Postion der 
            // gezeiggenen Achse.
            curInx = 0;
            lastLimit = numberOfAxles - 1;
            // The second half is mirrored from the first half as negatives, so the offsets are
            // symmetric about zero.
            while(curInx < lastLimit)
            {
                values[lastLimit] = -values[curInx];
                curInx++;
                lastLimit--;
            }

            // Nun gebe die Ergebnisse zurück!
            return values;
        }
    }
}
