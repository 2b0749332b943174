using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using SewageCommands;
using Xunit;

namespace Sewage.Tests
{
    /// <summary> Shaft names (030's naming dialog) through what 004's 123KSNAME and 123AttNameGenerator call after the licence check. </summary>
    public class NameTests
    {
        static readonly System.Reflection.Assembly Plugin = typeof(SewageTestCommands).Assembly;

        static string Name(AcadHost.HostResult run, long handle)
        {
            var db = run.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var br = (BlockReference)tr.GetObject(db.GetObjectId(false, new Handle(handle), 0), OpenMode.ForRead);
                return br.AttributeCollection.Cast<ObjectId>().Select(id => (AttributeReference)tr.GetObject(id, OpenMode.ForRead)).Single(a => a.Tag == "NAME").TextString;
            }
        }

        [Fact]
        public void ShaftRename_NamesPickedShaftsInTurnAndRemembersTheCounter()
        {
            // Street id, start and step last used (registry); the dialog's defaults: first pipe and
            // shaft type, 3 digits with leading zeros, columns street, pipe type, shaft type, id.
            RegistryManager.SetValue("NameStreetId", "106");
            RegistryManager.SetValue("NameStartId", "10");
            RegistryManager.SetValue("NameStepId", "5");

            var run = Host.Run("STMAKEPIPE\nSTRENAME\nOk\n17\n19\n*cancel*\n", null, Plugin);

            Assert.Equal("106RME010", Name(run, 0x17));
            Assert.Equal("106RME015", Name(run, 0x19));
            Assert.Equal("20", RegistryManager.GetValue("NameStartId"));
        }
    }
}
