using System;
using System.IO;
using System.Linq;
using AcadHost;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TruckBuilders;
using Autotrack.Views.VehicleSelectorView.Models;
using Ninject;
using Xunit;

namespace Autotrack.Tests
{
    /// <summary>
    /// The vehicle selector: what its buttons do (VehicleSelectorController's handlers)
    /// on the manager and the window's model, after 123DCNeu started a kernel for the drawing.
    /// </summary>
    public class VehicleSelectorTests : IDisposable
    {
        // The user's own last vehicles file is kept aside while these tests run.
        static readonly string Kept = myPlugin.LastVehiclesFilePath + ".kept";

        public VehicleSelectorTests()
        {
            if (File.Exists(myPlugin.LastVehiclesFilePath))
                File.Move(myPlugin.LastVehiclesFilePath, Kept);
        }

        public void Dispose()
        {
            File.Delete(myPlugin.LastVehiclesFilePath);
            if (File.Exists(Kept))
                File.Move(Kept, myPlugin.LastVehiclesFilePath);
        }

        /// <summary> The plug-in's (internal) BuilderManagerExport, as the selector calls it. </summary>
        static class Export
        {
            public static object Run(string method, string file, BuilderManager mgr)
            {
                var type = typeof(myPlugin).Assembly.GetType("Autotrack.Models.ImportExport.BuilderManagerExport");
                try { return type.GetMethod(method).Invoke(Activator.CreateInstance(type), new object[] { file, mgr }); }
                catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; }
            }
        }

        static BuilderManager Start()
        {
            Host.Run("ATINIT\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            return myPlugin.DI.Get<BuilderManager>();
        }

        /// <summary> "Neu" with a template picked in the template window. </summary>
        static ComplexBuilder AddNew(BuilderManager mgr, TruckBuilderBase template, params TrailerBuilderBase[] trailers)
        {
            var b = new ComplexBuilder { TruckBuilder = (TruckBuilderBase)template.DeepClone() };
            b.TrailerBuilders.AddRange(trailers.Select(x => (TrailerBuilderBase)x.DeepClone()));
            mgr.AddComplexBuilder(b);
            return b;
        }

        // The list holds the 2020 standard vehicles; new and duplicated vehicles come after them
        // with ids from 100; a standard vehicle cannot be deleted, a custom one can.
        [Fact]
        public void Selector_ListAddDuplicateDelete()
        {
            var mgr = Start();
            var model = new VehicleSelectorModel();
            Assert.Equal(8, model.ComplexBuilders.Count);
            Assert.All(mgr.CustomBuilders, b => Assert.True(b.IsStandardVehicle && b.Name.EndsWith("(2020)")));
            var semi = mgr.CustomBuilders.First(b => b.Name == "Sattelzug (2020)");
            Assert.Equal(16.5, semi.GetTotalLength(), 1);

            var added = AddNew(mgr, mgr.TemplateTrucks.OfType<CarBuilder>().First());
            var copy = mgr.Duplicate(semi);
            Assert.True(added.Id >= ComplexBuilder.StartIdNonStandard && copy.Id > added.Id);
            Assert.False(copy.IsStandardVehicle);
            Assert.Equal(semi.GetTotalLength(), copy.GetTotalLength());
            // The copy is edited apart from the original.
            copy.TrailerBuilders[0].Dimensions.RearLength += 1;
            Assert.Equal(16.5, semi.GetTotalLength(), 1);
            model.RefreshBuilders();
            Assert.Equal(10, model.ComplexBuilders.Count);
            Assert.Equal(mgr.CustomBuilders.Take(8), mgr.CustomBuilders.Where(b => b.IsStandardVehicle));

            Assert.Throws<MyExceptions.NotSupportedException>(() => mgr.Delete(semi));
            mgr.Delete(copy);
            model.RefreshBuilders();
            Assert.Equal(9, model.ComplexBuilders.Count);
            Assert.DoesNotContain(mgr.CustomBuilders, b => ReferenceEquals(b, copy));
        }

        // Three new vehicles in a row each get an id of their own.
        [Fact]
        public void Selector_NewVehiclesGetDistinctIds()
        {
            var mgr = Start();
            var car = mgr.TemplateTrucks.OfType<CarBuilder>().First();
            var ids = new[] { AddNew(mgr, car), AddNew(mgr, car), AddNew(mgr, car) }.Select(b => b.Id).ToList();
            Assert.Equal(3, ids.Distinct().Count());
            Assert.All(ids, id => Assert.True(id >= ComplexBuilder.StartIdNonStandard));
        }

        // Export writes the header, "##START##" and the custom vehicles as JSON; import adds them
        // to another manager with their parts and measures.
        [Fact]
        public void Selector_ExportAndImportVehicleSet()
        {
            var mgr = Start();
            var truck = AddNew(mgr, mgr.TemplateTrucks.OfType<TruckBoxBuilder>().First(), mgr.TemplateTrailers.OfType<TrailerBuilder>().First());
            ((TrailerDimensions)truck.TrailerBuilders[0].Dimensions).ConnectionLength = 4.2;
            string file = Path.Combine(Path.GetTempPath(), "vehicles-" + Guid.NewGuid().ToString("N") + ".123vh");
            Export.Run("Export", file, mgr);

            var lines = File.ReadAllLines(file);
            int marker = Array.IndexOf(lines, "##START##");
            Assert.True(marker > 0);
            Assert.StartsWith("{", lines[marker + 1]);

            var other = new BuilderManager();
            other.ResetToDefaults(true, true);
            Assert.True((bool)Export.Run("Import", file, other));
            var imported = other.CustomBuilders.Single(b => !b.IsStandardVehicle);
            Assert.IsType<TruckBoxBuilder>(imported.TruckBuilder);
            var trailer = Assert.IsType<TrailerBuilder>(imported.TrailerBuilders.Single());
            Assert.Equal(4.2, ((TrailerDimensions)trailer.Dimensions).ConnectionLength);
            Assert.Equal(truck.TruckBuilder.Dimensions, imported.TruckBuilder.Dimensions);
            Assert.Equal(truck.TruckBuilder.RearAxles, imported.TruckBuilder.RearAxles);
            Assert.Equal(9, other.CustomBuilders.Count());
        }

        // A file without the marker holds no vehicles; a file naming a type from outside the
        // plug-in is refused by the serializer's binder and imports nothing.
        [Fact]
        public void Import_RejectsFileWithoutMarkerAndForeignTypes()
        {
            var mgr = Start();
            string file = Path.Combine(Path.GetTempPath(), "vehicles-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "{\"Complex\":[]}");
            Assert.Throws<Exceptions.FileFormatException>(() => (bool)Export.Run("Import", file, mgr));

            File.WriteAllText(file, "Version:0.1\r\n##START##\r\n{\"Complex\":[{\"TruckBuilder\":{\"$type\":\"System.IO.FileInfo, mscorlib\"}}]}");
            Assert.False((bool)Export.Run("Import", file, mgr));
            Assert.Equal(8, mgr.CustomBuilders.Count());
        }

        // "Standard 2001" adds the 2001 vehicles beside the 2020 ones; "Reset" loads the 2020
        // vehicles afresh (an edited standard vehicle is back to its measures) and keeps custom
        // ones.
        [Fact]
        public void Selector_ResetTo2020AndLoad2001()
        {
            var mgr = Start();
            var custom = mgr.Duplicate(mgr.CustomBuilders.First());
            mgr.LoadStandard2001(false, true);
            Assert.Equal(8, mgr.CustomBuilders.Count(b => b.Standard == Models.Standards.StandardVersion.Standard2001 && b.IsStandardVehicle));
            var semi2001 = mgr.CustomBuilders.First(b => b.Name == "Sattelzug (2001)");
            Assert.Equal(2.5, semi2001.TruckBuilder.Dimensions.MaxWidth);

            var lorry = mgr.CustomBuilders.First(b => b.Name == "Lkw (2020)");
            lorry.TruckBuilder.Dimensions.WheelBase = 9;
            mgr.ResetToDefaults(true, true);
            Assert.Equal(5.3, mgr.CustomBuilders.First(b => b.Name == "Lkw (2020)").TruckBuilder.Dimensions.WheelBase);
            Assert.Equal(17, mgr.CustomBuilders.Count());
            Assert.Contains(custom, mgr.CustomBuilders);
            Assert.Equal(6, mgr.TemplateTrucks.Count(t => t.Standard == Models.Standards.StandardVersion.Standard2020));
        }

        // Closing the selector saves the custom vehicles to "Last Vehicles.123vh"; the next start
        // loads them over the standard ones.
        [Fact]
        public void LastVehicles_SavedOnCloseAndLoadedAtNextStart()
        {
            var mgr = Start();
            var bus = AddNew(mgr, mgr.TemplateTrucks.OfType<BusBuilder>().First(), mgr.TemplateTrailers.OfType<BusTrailerBuilder>().First());
            bus.Name = "Mein Gelenkbus";
            Export.Run("Export", myPlugin.LastVehiclesFilePath, myPlugin.DI.Get<BuilderManager>());

            Host.Run("ATINIT\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            var loaded = myPlugin.DI.Get<BuilderManager>().CustomBuilders.Single(b => b.Name == "Mein Gelenkbus");
            Assert.Equal(bus.GetTotalLength(), loaded.GetTotalLength(), 6);
        }
    }
}
