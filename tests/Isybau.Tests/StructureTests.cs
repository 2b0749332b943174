using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.IsybauStructure;
using Isybau2015.Orders;
using Isybau2015.Ownerships;
using Xunit;

namespace Isybau.Tests
{
    public class StructureTests
    {
        /// <summary>
        /// Kennungen names only STA02, yet the file also holds STA01 and ZUS01. STA01 brings S9,
        /// which is to be merged into the loaded STA01.
        /// </summary>
        const string SecondFile = @"<Identifikation xmlns=""http://www.ofd-hannover.la/Identifikation""><Version>2013-02</Version><Datenkollektive>
  <Kennungen><Kollektiv><Kennung>STA02</Kennung><Kollektivart>1</Kollektivart></Kollektiv></Kennungen>
  <Stammdatenkollektiv><Kennung>STA01</Kennung><AbwassertechnischeAnlage><Objektbezeichnung>S9</Objektbezeichnung><Objektart>2</Objektart></AbwassertechnischeAnlage></Stammdatenkollektiv>
  <Stammdatenkollektiv><Kennung>STA02</Kennung><AbwassertechnischeAnlage><Objektbezeichnung>S1</Objektbezeichnung></AbwassertechnischeAnlage></Stammdatenkollektiv>
  <Zustandsdatenkollektiv><Kennung>ZUS01</Kennung><InspizierteAbwassertechnischeAnlage><Objektbezeichnung>S9</Objektbezeichnung></InspizierteAbwassertechnischeAnlage></Zustandsdatenkollektiv>
</Datenkollektive></Identifikation>";

        static IsybauStructureManager LoadNetwork(out string file)
        {
            // A copy is used so that saving in a test leaves the shared network file unchanged.
            file = IsybauFiles.CopyOfNetwork();
            var id = IsybauLoader.LoadFromXMLFile(file);
            var manager = new IsybauStructureManager();
            manager.LoadFile(file, id, IsybauStructureManager.GetAllGroupsData(id));
            return manager;
        }

        [Fact]
        public void LoadFile_MergesCollectivesByKennungAndChosenGroups()
        {
            var manager = LoadNetwork(out var first);
            var second = IsybauFiles.Write(SecondFile);
            var id = IsybauLoader.LoadFromXMLFile(second);
            var groups = IsybauStructureManager.GetAllGroupsData(id);
            Assert.True(groups.LoadStammData && groups.LoadZusData);

            // With LoadZusData off, ZUS01 from the second file must not be taken.
            groups.LoadZusData = false;
            manager.LoadFile(second, id, groups);

            Assert.True(manager.IsFileLoaded(first) && manager.IsFileLoaded(second));
            Assert.Equal(Path.GetFileName(second), manager.Files[1].FileName);
            var merged = manager.Identifikation.Datenkollektive;
            Assert.Equal(new[] { "STA01", "STA02" }, merged.Stammdatenkollektiv.Select(s => s.Kennung));
            var sta01 = merged.Stammdatenkollektiv[0];
            // A collective with the same Kennung is merged, not added. Its object is appended
            // after the existing ones and re-parented to the merged collective.
            Assert.Equal(new[] { "S1", "S2", "H1", "S9" }, sta01.AbwassertechnischeAnlagen.Select(a => a.Objektbezeichnung));
            Assert.Same(sta01, sta01.AbwassertechnischeAnlagen[3].Parent);
            Assert.Same(manager.Identifikation, merged.Stammdatenkollektiv[1].Parent.Parent);
            // The first file's Kennungen keep their order, and STA02 is appended after them.
            Assert.Equal(new[] { "STA01", "ZUS01", "STA02" }, merged.Kennungen.Kollektiv.Select(k => k.Kennung));
            // Only the first file's inspection is there, because the second file's ZUS01 was left
            // out.
            Assert.Single(merged.Zustandsdatenkollektiv.Single().InspizierteAbwassertechnischeAnlagens);
            // Loading a file that is already loaded raises an exception.
            Assert.Throws<IsybauException>(() => manager.LoadFile(second, id, groups));
        }

        [Fact]
        public void LoadFile_DuplicateObjectName_RaisesAndTakesNothing()
        {
            var manager = LoadNetwork(out _);
            // Renaming S9 to H1 makes both the object and its inspection clash with H1 from the
            // first file.
            var file = IsybauFiles.Write(SecondFile.Replace("S9", "H1"));

            Assert.Throws<IsybauDuplicatedObjectException>(() =>
                manager.LoadFile(file, IsybauLoader.LoadFromXMLFile(file), new IsybauFileDataGroups { LoadStammData = true, LoadZusData = true }));

            // A load that fails takes nothing: the file is not recorded, STA02 is not added, and
            // only the original H1 inspection remains.
            Assert.False(manager.IsFileLoaded(file));
            Assert.Single(manager.Identifikation.Datenkollektive.Stammdatenkollektiv);
            Assert.Single(manager.Identifikation.Datenkollektive.Zustandsdatenkollektiv[0].InspizierteAbwassertechnischeAnlagens, i => i.Objektbezeichnung == "H1");
        }

        [Fact]
        public void CreateShaftStatuses_AddsAShaftInspectionPerStatus()
        {
            var manager = LoadNetwork(out _);
            var shaft = manager.Identifikation.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen[0];

            // The inspection is appended to the first status collective, with Lage copied from the
            // shaft and the comment and photo taken from the status data.
            manager.CreateShaftStatuses(new List<ShaftStatusData>
            {
                new ShaftStatusData { Shaft = shaft, Comment = "Deckel lose", PhotoFileName = "s1.jpg", DateTime = new DateTime(2020, 6, 7, 8, 30, 0) },
            });

            var insp = manager.Identifikation.Datenkollektive.Zustandsdatenkollektiv[0].InspizierteAbwassertechnischeAnlagens.Last();
            Assert.Equal("S1", insp.Objektbezeichnung);
            Assert.True(insp.IsObjectShaft());
            Assert.Equal("Mühlenweg", insp.Lage.Strassenname);
            // InspektionsdatumFormatted is written as day.month.year with dots.
            Assert.Equal("07.06.2020", insp.OptischeInspektion.InspektionsdatumFormatted);
            Assert.Equal("Deckel lose", insp.OptischeInspektion.Bemerkung);
            Assert.Equal("s1.jpg", ((Knoten)insp.OptischeInspektion.Auswahlelement).KZustands.Single().Fotodatei);
        }

        [Fact]
        public void FileManagerSave_WritesTheOrdersIntoTheFile()
        {
            var manager = LoadNetwork(out var file);
            var stamm = manager.Identifikation.Datenkollektive.Stammdatenkollektiv[0];
            stamm.Auftrags.Add(new Auftrag(stamm) { Auftragsbezeichnung = "Inspektion" });

            // Orders added in memory only must end up in the file written by Save.
            FileManager.Save(manager, file);

            var saved = IsybauLoader.LoadFromXMLFile(file).Datenkollektive.Stammdatenkollektiv.Single();
            Assert.Equal("Inspektion", saved.Auftrags.Single().Auftragsbezeichnung);
            Assert.Equal(3, saved.AbwassertechnischeAnlagen.Count);
            // Every element must be written in the document's namespace, with no empty-namespace
            // declarations.
            Assert.DoesNotContain("xmlns=\"\"", File.ReadAllText(file));
        }

        [Fact]
        public void OwnershipManagerLoadNew_GivesOwnersByObjectName()
        {
            var manager = LoadNetwork(out _);
            // The owner list is read from next to the assembly. It is deleted in finally so that
            // no other test sees it.
            var ownersFile = Path.Combine(Path.GetDirectoryName(typeof(OwnershipManager).Assembly.Location), "Ownerships.csv");
            // The padded owner must come back trimmed. The blank line and the line without ';'
            // give no entry.
            File.WriteAllText(ownersFile, "H1; Stadtwerke \n\nohne Owner\n");
            try
            {
                Assert.True(OwnershipManager.LoadNew(manager));
            }
            finally
            {
                File.Delete(ownersFile);
            }

            var objects = manager.Identifikation.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen;
            Assert.Equal("Stadtwerke", manager.Identifikation.Owners.GetOwnership(objects[2])?.Owner);
            // Parent three levels up is the Identifikation, and S2 has no owner.
            Assert.Null(objects[1].Parent.Parent.Parent.Owners.GetOwnership(objects[1]));
            // Once the file is gone, LoadNew returns false.
            Assert.False(OwnershipManager.LoadNew(manager));
        }
    }
}
