using System.Linq;
using Isybau2015.Isybau2015.Colors;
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
            Assert.Equal("Leitung", G200.Instance.GetValue(((int)G200_Kantentyp.Leitung).ToString()));
            Assert.Equal("Knoten", U103.Instance.GetValue("2"));
            IReferenceTable table = G300.Instance;
            Assert.Equal(new[] { "0", "1", "2" }, table.Values.Select(v => v.Key));
        }

        [Theory]
        [InlineData("KM", "Mischwasser")]
        [InlineData("XX", null)]
        [InlineData(null, null)]
        public void GetValue_UnknownCode_IsNull(string code, string text)
        {
            Assert.Equal(text, G101.Instance.GetValue(code));
        }

        [Theory]
        [InlineData("PVC", PipeBending.Weich)]
        [InlineData("STZ", PipeBending.Starr)]
        [InlineData("XYZ", null)]
        [InlineData(null, null)]
        public void GetBending_SoftRigidOrUnknown(string material, PipeBending? bending)
        {
            Assert.Equal(bending, G102.Instance.GetBending(material));
        }

        [Theory]
        [InlineData(1, 'R')]
        [InlineData(7, '-')]
        public void GetArtMassnahmeColor_LetterAndNoMeasureColour(int art, char letter)
        {
            var color = ArtMassnahmeColors.GetArtMassnahmeColor(art, out var result);
            Assert.Equal(letter, result);
            Assert.Equal(art == 7, color == ArtMassnahmeColors.NoMassnahmeColor);
        }
    }
}
