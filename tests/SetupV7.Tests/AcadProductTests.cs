using System;
using System.IO;
using System.Linq;
using System.Xml;
using _TALNORIO_Setup;
using Microsoft.Win32;
using Xunit;

namespace SetupV7.Tests
{
    /// <summary>
    /// 029's registration steps against Mono's registry: HKLM in files under MONO_REGISTRY_PATH (a
    /// fresh folder), HKCU under ~/.mono/registry in keys of a made-up product and profiles that are
    /// removed again; the profiles' menu files in a temporary folder.
    /// </summary>
    public class AcadProductTests : IDisposable
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "setupv7-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own product key. The colon is
        /// swapped for '_' wherever the name becomes a folder.
        /// </summary>
        readonly string cur = "ACAD-T" + Guid.NewGuid().ToString("N").Substring(0, 8) + ":407";
        readonly object oldLocation;

        static AcadProductTests()
        {
            Directory.CreateDirectory(Root);
            // The static constructor runs before any test touches Registry, so Mono already keeps
            // HKLM in this fresh folder when the first key opens.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        public AcadProductTests()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\talnorio"))
            {
                oldLocation = key.GetValue("LocationDir");
                // The LOADER values asserted below start with this folder; the old value is put
                // back in Dispose.
                key.SetValue("LocationDir", @"C:\TALNORIO\");
            }
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\talnorio"))
                if (oldLocation != null) key.SetValue("LocationDir", oldLocation); else key.DeleteValue("LocationDir", false);
            // Only HKCU needs cleaning; the HKLM keys live under Root's registry folder.
            foreach (var version in new[] { "R24.0", "R16.1" })
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\" + version, true))
                    key?.DeleteSubKeyTree(cur, false);
        }

        /// <summary>
        /// A bare menu skeleton with empty popup and toolbar roots, for the menu write to fill.
        /// </summary>
        static string Cui(string name) => "<CustSection><Header><CommonConfiguration><CommonItems/></CommonConfiguration>" +
            "<WorkspaceRoot><Workspace><WSPopRoot/><WSToolbarRoot/></Workspace></WorkspaceRoot></Header></CustSection>";

        [Fact]
        public void ProductProfilesGetMenuAndAutoload()
        {
            using (var product = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\R24.0\" + cur))
            {
                product.SetValue("Language", "Deutsch");
                product.SetValue("ProductName", "AutoCAD 2021");
                product.SetValue("AcadLocation", @"C:\Program Files\Autodesk\AutoCAD 2021");
            }
            foreach (var name in new[] { "<<Unnamed Profile>>", "Bau" })
            {
                // "<<Unnamed Profile>>" becomes the folder "Unnamed Profile".
                string dir = Path.Combine(Root, cur.Replace(':', '_'), name.Trim('<', '>'));
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "acad.CUI"), Cui(name));
                using (var config = Registry.CurrentUser.CreateSubKey(@"Software\Autodesk\AutoCAD\R24.0\" + cur + @"\Profiles\" + name + @"\General Configuration"))
                    config.SetValue("MenuFile", Path.Combine(dir, "acad"));
            }

            var acad = new AcadProduct(new C123Install());
            Assert.True(acad.BuildProductInfos(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD"), cur, "R24.0", "AcadLocation"));
            var profiles = acad.Profiles.Cast<AcadProfile>().ToList();
            // (Mono's registry keeps key names in lower case)
            Assert.Equal(new[] { "<<unnamed profile>>", "bau" }, profiles.Select(p => p.Name.ToLowerInvariant()).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("AutoCAD 2021", profiles[0].Text);

            foreach (var profile in profiles)
            {
                Assert.True(profile.WriteMenuToProfile());
                // A second write must still succeed without adding a second entry: one
                // PartialMenuFile is asserted below. Each write leaves its own backup
                // (acad.0000.CUI, acad.0001.CUI).
                Assert.True(profile.WriteMenuToProfile());
                Assert.True(profile.WriteAutoloadNETToProfile());
                Assert.True(profile.WriteAutoloadObjectRXToProfile());
            }
            string bau = Path.Combine(Root, cur.Replace(':', '_'), "Bau");
            Assert.True(File.Exists(Path.Combine(bau, "acad.0000.CUI")) && File.Exists(Path.Combine(bau, "acad.0001.CUI")));
            var xml = new XmlDocument();
            xml.Load(Path.Combine(bau, "acad.CUI"));
            Assert.EndsWith(@"\support\talnorio.cui", xml.SelectSingleNode("//PartialMenuFile").InnerText);
            Assert.Single(xml.SelectNodes("//PartialMenuFile"));
            Assert.Equal("ID_Mn123cad", xml.SelectSingleNode("//WSPopRoot/WSPop/@pUID").Value);
            Assert.Equal(4, xml.SelectNodes("//WSToolbarRoot/WSToolbar[@MenuGroup='TALNORIO']").Count);

            string apps = @"SOFTWARE\Autodesk\AutoCAD\R24.0\" + cur + @"\Applications\";
            using (var net = Registry.LocalMachine.OpenSubKey(apps + "TALNORIO ingenieursoftware NET"))
            using (var arx = Registry.LocalMachine.OpenSubKey(apps + "TALNORIO ingenieursoftware"))
            {
                Assert.Equal(@"C:\TALNORIO\Autocad.dll", net.GetValue("LOADER"));
                Assert.Equal(2, net.GetValue("LOADCTRLS"));
                Assert.Equal(1, net.GetValue("MANAGED"));
                // The ARX name takes "_x64" only on a 64-bit OS.
                Assert.Equal(@"C:\TALNORIO\TALNORIO_3_9_R24" + (Environment.Is64BitOperatingSystem ? "_x64" : "") + ".arx", arx.GetValue("LOADER"));
            }
        }

        /// <summary> A menu file that does not load is left under its own name, untouched. </summary>
        [Fact]
        public void UnreadableMenuFileStaysInPlace()
        {
            using (var product = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\R24.0\" + cur))
            {
                product.SetValue("Language", "Deutsch");
                product.SetValue("ProductName", "AutoCAD 2021");
                product.SetValue("AcadLocation", @"C:\AutoCAD");
            }
            string dir = Path.Combine(Root, cur.Replace(':', '_'), "Broken");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "acad.CUI"), "<CustSection>");
            using (var config = Registry.CurrentUser.CreateSubKey(@"Software\Autodesk\AutoCAD\R24.0\" + cur + @"\Profiles\Broken\General Configuration"))
                config.SetValue("MenuFile", Path.Combine(dir, "acad"));

            var acad = new AcadProduct(new C123Install());
            Assert.True(acad.BuildProductInfos(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD"), cur, "R24.0", "AcadLocation"));

            Assert.False(Assert.Single(acad.Profiles.Cast<AcadProfile>()).WriteMenuToProfile());
            // A failed write must neither back up nor rewrite the broken file.
            Assert.Equal("<CustSection>", File.ReadAllText(Path.Combine(dir, "acad.CUI")));
        }

        /// <summary> A product without profiles is listed grey; one with a key short of its values is refused. </summary>
        [Fact]
        public void ProductWithoutProfilesOrValues()
        {
            using (var product = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\R23.1\" + cur))
            {
                product.SetValue("Language", "Deutsch");
                product.SetValue("AcadLocation", @"C:\AutoCAD");
            }
            var autocad = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD");
            // Without ProductName the product is refused.
            Assert.False(new AcadProduct(new C123Install()).BuildProductInfos(autocad, cur, "R23.1", "AcadLocation"));

            using (var product = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\R23.1\" + cur))
                product.SetValue("ProductName", "AutoCAD 2020");
            var acad = new AcadProduct(new C123Install());
            // Once ProductName is set, a product with no Profiles key still succeeds and gets a
            // single placeholder profile.
            Assert.True(acad.BuildProductInfos(autocad, cur, "R23.1", "AcadLocation"));
            var profile = Assert.IsType<NullAcadProfile>(Assert.Single(acad.Profiles));
            Assert.Equal("Kein Profil vorhanden", profile.SubItems[1].Text);
            Assert.False(profile.GetsInstalled());
            // The placeholder reports success, yet no Applications key may appear.
            Assert.True(profile.WriteAutoloadNETToProfile());
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD\R23.1\" + cur + @"\Applications"));
        }

        /// <summary> Before R16.2 the menu is a group of the profile's Menus key, written once. </summary>
        [Fact]
        public void OldVersionsGetOneMenuGroup()
        {
            using (var menus = Registry.CurrentUser.CreateSubKey(@"Software\Autodesk\AutoCAD\R16.1\" + cur + @"\Profiles\P\Menus"))
                menus.SetValue("Group1", "ACAD");
            // Properties are set directly, so no HKLM product key is needed.
            var acad = new AcadProduct(new C123Install()) { Version = "R16.1", CurVersion = cur, ProductName = "AutoCAD 2005" };
            var profile = new AcadProfile(acad) { Name = "P" };
            profile.BuildText();

            Assert.True(profile.WriteMenuToProfile());
            // Writing twice must keep one TALNORIO group: Group2 is added and Group3 must stay
            // absent.
            Assert.True(profile.WriteMenuToProfile());

            using (var menus = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\R16.1\" + cur + @"\Profiles\P\Menus"))
            {
                Assert.Equal("ACAD", menus.GetValue("Group1"));
                Assert.StartsWith("TALNORIO ", (string)menus.GetValue("Group2"));
                Assert.Null(menus.GetValue("Group3"));
            }
        }
    }
}
