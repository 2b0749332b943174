using System.Linq;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using Isybau2015.ReferenceTables;
using Isybau2015.ReferenceTables.G;
using Isybau2015.ReferenceTables.U;
using Xunit;

namespace Isybau.Tests
{
    public class CodeListTests
    {
        [Fact]
        public void GetValue_GivesTheTextOfACode()
        {
            // The enum goes in as its number in text, which is the key form GetValue looks codes
            // up by.
            Assert.Equal("Leitung", G200.Instance.GetValue(((int)G200_Kantentyp.Leitung).ToString()));
            Assert.Equal("Leitung", U103.Instance.GetValue("2"));
            IReferenceTable table = G300.Instance;
            Assert.Equal(new[] { "0", "1", "2" }, table.Values.Select(v => v.Key));
        }

        [Fact]
        public void GetValue_UnknownCode_IsNull()
        {
            // A code that is not in the table gives null rather than an exception.
            Assert.Null(G101.Instance.GetValue("XX"));
        }

        [Theory]
        [InlineData("PVC", PipeBending.Weich)]
        [InlineData("STZ", PipeBending.Starr)]
        [InlineData("XYZ", null)]
        public void GetBending_SoftRigidOrUnknown(string material, PipeBending? bending)
        {
            // A material in neither the soft nor the rigid group gives null, not a default
            // bending.
            Assert.Equal(bending, G102.Instance.GetBending(material));
        }
    }
}
