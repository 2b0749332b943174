using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Klotoida.Axis;
using Xunit;

namespace Axis.Tests
{
    /// <summary>
    /// Axes made, selected, renamed, stationed, reversed and deleted, elements added and
    /// deleted, through the menu of 123Axis (Klotoida.MyCommands.CommandAxis).
    /// </summary>
    public class AxisTests
    {
        const string Stations = "123_AX_Stationierung_Text_2";

        [Fact]
        public void NewAxisFromPointsIsNamedStationedAndReversed()
        {
            var d = new Drawing("new").Run("ATAXIS", "newAxisBtn", "0,0", "100,0", "100,100", "");
            var axis = d.Axis();
            Assert.Equal("Achse 1", axis.Name);
            Assert.Equal("Line,Line", Drawing.Types(axis));
            Assert.Equal(new[] { "0.000", "100.000", "200.000" }, d.Texts(Stations));
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(100, 0), new Point2d(100, 100) },
                Enumerable.Range(0, 3).Select(i => d.AxisPolylines()[0].GetPoint2dAt(i)));

            d.Run("ATFIELD", "axisNameTB", "Hauptachse", "renameAxisBtn", d.Pick(50, 0),
                "ATFIELD", "axisStartingPointTB", "1000,5", "changeAxisStartBtn",
                "ATAXIS", "reverseEntityBtn");
            axis = d.Axis();
            Assert.Equal("Hauptachse", axis.Name);
            Assert.Equal(1000.5, axis.StartStation);
            Assert.Equal(new Point2d(100, 100), AxisModel.StartOf(axis.Entities[0]));
            Assert.Equal(new Point2d(0, 0), AxisModel.EndOf(axis.Entities[1]));
            // the nodes are drawn anew: only the last ones are left
            Assert.Equal(new[] { "1000.500", "1100.500", "1200.500" }, d.Texts(Stations));
        }

        [Fact]
        public void EmptyNameOrStationIsRefusedAndClosingTheMenuLeavesTheAxis()
        {
            // the message box takes "OK", then the menu is closed without another choice
            var d = new Drawing("emptyname").Run("ATAXIS", "newAxisBtn", "0,0", "100,0", "",
                "ATAXIS", "renameAxisBtn", "OK", "*cancel*",
                "ATFIELD", "axisStartingPointTB", "1000,5", "changeAxisStartBtn",
                "ATAXIS", "changeAxisStartBtn", "OK", "*cancel*");
            Assert.Equal("Achse 1", d.Axis().Name);
            Assert.Equal(1000.5, d.Axis().StartStation);
        }

        [Fact]
        public void OlderMenuLeavesNoChoiceAfterAnEmptyNameOrStation()
        {
            var d = new Drawing("oldmenu").Run("ATOLDMENU", "renameAxisBtn", "OK", "*cancel*");
            Assert.Contains("Operation 0", d.Output);
            d.Run("ATOLDMENU", "setStartPointBtn", "OK", "*cancel*");
            Assert.Contains("Operation 0", d.Output);
        }

        [Fact]
        public void SelectedAxisIsDeletedAndOnlyAxesAreSelected()
        {
            var d = new Drawing("select").Run("ATMAKE",
                "ATAXIS", "newAxisBtn", "0,0", "100,0", "",
                "ATAXIS", "newAxisBtn", "0,50", "100,50", "");
            string notAnAxis = d.Entities().First().Handle.ToString();
            string second = d.AxisPolylines()[1].Handle.ToString();

            d.Run("ATAXIS", "selectAxisBtn", notAnAxis,
                "ATAXIS", "selectAxisBtn", d.Pick(50, 0),
                "ATAXIS", "deleteAxisBtn");
            Assert.Contains("Das ist keine Achse.", d.Output);
            Assert.Contains("Achse \"Achse 1\" gelöscht.", d.Output);
            Assert.Equal(second, d.AxisPolylines().Single().Handle.ToString());
            Assert.Equal("Achse 2", d.Axis().Name);
            Assert.Equal(new[] { "0.000", "100.000" }, d.Texts(Stations));
        }

        [Fact]
        public void ElementsAreAddedTangentiallyAndCurvesDeletedBackToTheCorner()
        {
            var d = new Drawing("elements").Run("ATAXIS", "newAxisBtn", "0,0", "100,0", "",
                "ATAXIS", "addEntityBtn", "100,100");
            Assert.Equal("Line,Line", Drawing.Types(d.Axis()));

            // arc R 50 (centre 50,50); the last line deleted; a line added after the arc runs on
            // along its end tangent, as far as the point lies along it
            d.Run("ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 80), "OK",
                "ATAXIS", "removeEntityBtn", d.Pick(100, 90),
                "ATAXIS", "addEntityBtn", "150,200");
            var axis = d.Axis();
            Assert.Equal("Line,Circle,Line", Drawing.Types(axis));
            Assert.True(AxisModel.EndOf(axis.Entities[2]).GetDistanceTo(new Point2d(100, 200)) < 1e-9);
            Drawing.AssertSmooth(axis);

            // the arc goes and the lines meet in their corner again; a line inside the axis stays
            d.Run("ATAXIS", "removeEntityBtn", d.Pick(85.3553, 14.6447),
                "ATAXIS", "addEntityBtn", "200,200",
                "ATAXIS", "removeEntityBtn", d.Pick(100, 100));
            Assert.Contains("Eine Gerade kann nur am Anfang oder Ende der Achse gelöscht werden.", d.Output);
            var polyline = d.AxisPolylines()[0];
            var expected = new[] { new Point2d(0, 0), new Point2d(100, 0), new Point2d(100, 200), new Point2d(200, 200) };
            Assert.Equal(expected.Length, polyline.NumberOfVertices);
            Assert.All(Enumerable.Range(0, expected.Length), i => Assert.True(polyline.GetPoint2dAt(i).GetDistanceTo(expected[i]) < 1e-9));
        }

        [Fact]
        public void CurvesRunningToTheAxisEndAreDeletedAsAWhole()
        {
            // the egg of ATMAKE as an axis: line, arc R 100, egg clothoid, arc R 55 at its end
            var d = new Drawing("endcurve").Run("ATMAKE");
            d.Run("ATAUTO", d.Entities()[1].Handle.ToString());
            double s = 1 / System.Math.Sqrt(2);
            d.Run("ATAXIS", "eggClothBtn", d.Pick(100 * s, -200 - 100 * s), d.Pick(40 + 55 * s, -200 + 55 * s),
                "ATAXIS", "removeEntityBtn", d.Pick(100, -180));
            Assert.DoesNotContain("Exception", d.Output);
            Assert.Equal("Line", Drawing.Types(d.Axis()));
            Assert.Equal(new[] { "0.000", "100.000" }, d.Texts(Stations));
        }
    }
}
