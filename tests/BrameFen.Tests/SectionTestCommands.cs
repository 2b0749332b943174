using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.LSection;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for the sewage network editor's longitudinal sections:
    /// what the editor's section command calls after the licence check.
    /// </summary>
    public class SectionTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// A new longitudinal section for the first stored network, in a new module state, drawn (its
        /// connection block from the installed blocks folder).
        /// </summary>
        [CommandMethod("CPLSNEW")]
        public static void New()
        {
            C123Yard.Yard.Drawing = new C123Yard.YardDrawing();
            var (_, network) = KsoptTestCommands.FirstNetwork();
            Doc.Editor.WriteMessage("LS " + LSManager.AddNewLS(Doc, network) + "\n");
        }

        /// <summary>
        /// The first stored network assigned to an empty longitudinal section of a new module state,
        /// and to a section index the drawing does not hold.
        /// </summary>
        [CommandMethod("CPLSASSIGN")]
        public static void Assign()
        {
            C123Yard.Yard.Drawing = new C123Yard.YardDrawing();
            var sect = C123Yard.Yard.Drawing.AddSect(true, "LS", -1, 0);
            var (_, network) = KsoptTestCommands.FirstNetwork();
            LSManager.AddToExistingLS(Doc, network, sect.Index);
            LSManager.AddToExistingLS(Doc, network, sect.Index + 1);
        }

        /// <summary>
        /// In the section CPLSNEW made: the second main-path shaft moved 0.5 up, a terrain point added
        /// between the first two shafts at (15, 0, 101) and removed again; writes the terrain after each.
        /// </summary>
        [CommandMethod("CPLSMOVE")]
        public static void MoveAndTerrainPoints()
        {
            var (_, network) = KsoptTestCommands.FirstNetwork();
            var shafts = network.GetMainPathShafts().ToList();
            var s = shafts[1];
            s.MoveShaft(s.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, 0.5)));
            LSManager.MoveShaft(Doc, network, s);
            WriteTerrain();
            var pt = new Autodesk.AutoCAD.Geometry.Point3d(15, 0, 101);
            LSManager.AddTerrainPoint(Doc, network, shafts[0], shafts[1], pt);
            WriteTerrain();
            LSManager.RemoveTerrainPoint(Doc, network, pt);
            WriteTerrain();
        }

        /// <summary>
        /// Stands for the C123 module's own command 123LSOPT (its section options dialog, in the
        /// native module, not to be had): the active section's height factor set to 10, as the
        /// dialog would. CadPlugin's CommandEnded handler refreshes the sections when it ends.
        /// </summary>
        [CommandMethod("123LSOPT")]
        public static void SectionOptions()
        {
            using (var wrapper = new C123InteropWrapper.COM123CADWrapper())
                wrapper.Sect.HeightFactor = 10;
        }

        static void WriteTerrain()
        {
            var t = C123Yard.Yard.Drawing.Sects.Single().Terrains.Single();
            Doc.Editor.WriteMessage("TERRAIN " + string.Join(" ", t.Vertices.Select(v =>
                System.FormattableString.Invariant($"{v.dStation:0.###}/{v.dZ:0.###}"))) + "\n");
        }
    }
}
