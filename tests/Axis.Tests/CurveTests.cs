using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Klotoida.Axis;
using Xunit;

namespace Axis.Tests
{
    /// <summary>
    /// Arcs and clothoids put into axes through the menu of 123Axis and their dialogs,
    /// drawn as the axis polyline with station nodes on the 123_AX_ layers.
    /// </summary>
    public class CurveTests
    {
        static Drawing Corner(string name) => new Drawing(name).Run("ATAXIS", "newAxisBtn", "0,0", "100,0", "100,100", "");

        static CircleEntity Arc(AxisModel axis) => axis.Entities.OfType<CircleEntity>().Single();

        [Fact]
        public void ArcOfTheTypedRadiusOrThroughAPickedPoint()
        {
            // the dialog's radius 50, accepted
            var d = Corner("arc");
            d.Run("ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 50), "OK");
            var arc = Arc(d.Axis());
            Assert.True(arc.circle.CenterPoint2D.GetDistanceTo(new Point2d(50, 50)) < 1e-6);
            Assert.Equal(50, arc.circle.Radius, 6);
            Assert.Equal(50 + Math.PI * 25 + 50, d.AxisPolylines()[0].Length, 6);
            Drawing.AssertSmooth(d.Axis(), 1e-9);
            Assert.Equal(new[] { "0.000", "50.000", "128.540", "178.540" }, d.Texts("123_AX_Stationierung_Text_2"));
            Assert.Contains("R = 50.000", d.Texts("123_AX_Radien_Text_2"));
            Assert.Equal(4, d.Entities().OfType<Line>().Count(l => l.Layer == "123_AX_Achse_2"));

            // a point the arc is to run through: radius 30 round (70,30)
            d = Corner("arcpoint");
            d.Run("ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 50), "pointBtn", "91.2132034,8.7867966", "OK");
            arc = Arc(d.Axis());
            Assert.Equal(30, arc.circle.Radius, 4);
            Assert.True(arc.startPoint.GetDistanceTo(new Point2d(70, 0)) < 1e-3);
            // the dialog's preview is gone: only the axis polyline is left
            Assert.Single(d.Entities().OfType<Polyline>());
        }

        [Fact]
        public void CancelledDialogsLeaveTheAxisAndTheirPreviewsGo()
        {
            var d = Corner("cancel");
            d.Run("ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 50), "Cancel",
                "ATAXIS", "verbundKurveBtn", d.Pick(50, 0), d.Pick(100, 50), "cancelBtn",
                "ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 50), "OK",
                "ATAXIS", "clothBtn", d.Pick(10, 0), d.Pick(85.3553, 14.6447), "Point", "50,55", "Cancel");
            foreach (var answered in new[] { "\"ArcDialog\": Cancel", "\"Verbundkurve\": cancelBtn", "\"ClothoideDialog\": Cancel" })
                Assert.Contains("Dialog " + answered, d.Output);
            var axis = d.Axis();
            Assert.Equal("Line,Circle,Line", Drawing.Types(axis));
            Assert.True(Arc(axis).circle.CenterPoint2D.GetDistanceTo(new Point2d(50, 50)) < 1e-6);
            Assert.Single(d.Entities().OfType<Polyline>());
            Assert.Empty(d.Entities().OfType<Circle>());
        }

        [Fact]
        public void ClothoidFromTheLineAndFromTheArc()
        {
            var d = Corner("clothoid");
            d.Run("ATAXIS", "arcBtn", d.Pick(50, 0), d.Pick(100, 50), "OK",
                // the circle's centre moved 5 away from the first line: a clothoid from the line onto the arc
                "ATAXIS", "clothBtn", d.Pick(10, 0), d.Pick(85.3553, 14.6447), "Point", "50,55", "OK");
            var axis = d.Axis();
            Assert.Equal("Line,Clothoide,Circle,Line", Drawing.Types(axis));
            var cloth = ((ClothoideEntity)axis.Entities[1]).clothoide;
            Assert.Equal(cloth.A * cloth.A, cloth.R * cloth.L, 6);
            Assert.Equal(cloth.L / (2 * cloth.R), cloth.Tau, 9);
            Assert.Equal(50, Arc(axis).circle.CenterPoint2D.GetDistanceTo(cloth.endPoint), 6);
            Assert.Equal(0, cloth.startPoint.Y, 9);
            Assert.Contains("A = " + cloth.A.ToString("0.000"), d.Texts("123_AX_Radien_Text_2"));
            // the construction circles of the dialog are gone
            Assert.Empty(d.Entities().OfType<Circle>());
            // the line after the shifted arc turned about its end to start where the arc now ends
            Drawing.AssertSmooth(axis);
            Assert.Equal(axis.Length, d.AxisPolylines()[0].Length, 1e-3);

            // from the arc onto the second line, turned to run through (105,50): smooth all along
            d.Run("ATAXIS", "clothBtn", d.Pick(93.30127, 30), d.Pick(100, 90), "Point", "105,50", "OK");
            axis = d.Axis();
            Assert.Equal("Line,Clothoide,Circle,Clothoide,Line", Drawing.Types(axis));
            Assert.Equal(new Point2d(100, 100), AxisModel.EndOf(axis.Entities[4]));
            Drawing.AssertSmooth(axis);
        }

        /// <summary> (0,0) → (120,0) → (120,90) → (240,90) with an arc R 30 in the first corner. </summary>
        static Drawing CornerArc(string name)
        {
            var d = new Drawing(name).Run("ATAXIS", "newAxisBtn", "0,0", "120,0", "120,90", "240,90", "");
            return d.Run("ATAXIS", "arcBtn", d.Pick(60, 0), d.Pick(120, 45), "rTB=30", "Change", "OK");
        }

        [Fact]
        public void ClothoidAfterTheArcIsMadeAnewForTheMovedArc()
        {
            // a clothoid from the arc onto the line through (122,40), then one from the first line onto the arc made R 29
            var d = CornerArc("remade");
            d.Run("ATAXIS", "clothBtn", d.Pick(111.2132, 8.7868), d.Pick(120, 60), "Point", "122,40", "OK",
                "ATAXIS", "clothBtn", d.Pick(30, 0), d.Pick(105, 4.019), "rTB=29", "Change", "OK");
            var axis = d.Axis();
            Assert.Equal("Line,Clothoide,Circle,Clothoide,Line,Line", Drawing.Types(axis));
            Assert.Equal(new[] { "0.000", "76.851", "103.332", "112.263", "161.345", "196.131", "316.131" }, d.Texts("123_AX_Stationierung_Text_2"));
            Assert.Contains("A = 37.728", d.Texts("123_AX_Radien_Text_2"));
            // one chain: the clothoid after the arc starts where the arc now ends (its polyline: chords)
            Assert.Equal(axis.Length, d.AxisPolylines()[0].Length, 1e-2);
        }

        [Fact]
        public void NoClothoidOfLengthZeroOntoTheLineTurnedToTheArc()
        {
            // R 28 from the first line: the line after the arc turns to touch it, no shift is left for a clothoid from the arc
            var d = CornerArc("residue");
            d.Run("ATAXIS", "clothBtn", d.Pick(30, 0), d.Pick(111.2132, 8.7868), "rTB=28", "Change", "OK",
                "ATAXIS", "clothBtn", d.Pick(113, 20), d.Pick(120, 60), "OK");
            Assert.Contains("Keine Klothoide: der Bogen muss von der Geraden abgerückt sein.", d.Output);
            Assert.Equal("Line,Clothoide,Circle,Line,Line", Drawing.Types(d.Axis()));
            Assert.Equal(new[] { "0.000", "71.792", "108.738", "133.321", "194.280", "314.280" }, d.Texts("123_AX_Stationierung_Text_2"));
        }

        [Fact]
        public void ClothoidRadiusZeroIsRefusedAndTheDialogGoesOn()
        {
            // the message box takes "OK"; then the dialog is still there for "Cancel"
            var d = CornerArc("radiuszero");
            d.Run("ATAXIS", "clothBtn", d.Pick(30, 0), d.Pick(111.2132, 8.7868), "rTB=0", "Change", "OK", "Cancel");
            Assert.Contains("Dialog \"ClothoideDialog\": Cancel", d.Output);
            Assert.Equal("Line,Circle,Line,Line", Drawing.Types(d.Axis()));
            Assert.Empty(d.Entities().OfType<Circle>());
        }

        [Fact]
        public void NoVerbundCurveBetweenLinesInOneStraightRun()
        {
            var d = new Drawing("straight").Run("ATAXIS", "newAxisBtn", "0,0", "100,0", "200,0", "");
            d.Run("ATAXIS", "verbundKurveBtn", d.Pick(50, 0), d.Pick(150, 0), "OK");
            Assert.Contains("Keine Verbundkurve: die Geraden sind parallel.", d.Output);
            Assert.Equal("Line,Line", Drawing.Types(d.Axis()));
        }

        [Fact]
        public void VerbundRadiusChangedAfterAnAEditIsTakenAndAnEmptyFieldRefused()
        {
            // A1 25 applied on entering R (L1 = 625 / 40); then R 50 applied on entering A1, L1 kept
            var d = new Drawing("verbundfields").Run("ATVERBUND", "a1TB=25", "rTB", "rTB=50", "a1TB", "");
            Assert.Contains("A1 27.9508 L1 15.6250 R 50.0000", d.Output);
            // the message box takes "OK"; A1 25 is kept
            d.Run("ATVERBUND", "a1TB=25", "rTB", "a1TB=", "rTB", "OK", "");
            Assert.Contains("A1 25.0000 L1 15.6250 R 40.0000", d.Output);
        }

        /// <summary> The polylines of BTMAKE made axes (S-curve, egg, corner), in drawing order. </summary>
        static Drawing Made(string name)
        {
            var d = new Drawing(name).Run("ATMAKE");
            var made = d.Entities().OfType<Polyline>().Select(p => p.Handle.ToString()).ToList();
            return d.Run("ATAUTO", made[0], "ATAUTO", made[1], "ATAUTO", made[2]);
        }

        [Fact]
        public void WendeEggAndVerbundClothoids()
        {
            var d = Made("transitions");
            double s = 1 / Math.Sqrt(2);
            d.Run("ATAXIS", "wendeClothBtn", d.Pick(50 * s, 50 - 50 * s, 0), d.Pick(100 - 50 * s, 100 + 50 * s, 0),
                "ATAXIS", "eggClothBtn", d.Pick(100 * s, -200 - 100 * s, 1), d.Pick(40 + 55 * s, -200 + 55 * s, 1),
                "ATAXIS", "verbundKurveBtn", d.Pick(350, 0, 2), d.Pick(400, 50, 2), "OK");

            var wende = d.Axis(0);
            Assert.Equal("Line,Circle,Clothoide,Clothoide,Circle,Line", Drawing.Types(wende));
            var (c1, c2) = (((ClothoideEntity)wende.Entities[2]).clothoide, ((ClothoideEntity)wende.Entities[3]).clothoide);
            Assert.Equal(c1.A, c2.A, 6);
            Assert.True(c1.startPoint.GetDistanceTo(c2.startPoint) < 1e-6);
            Drawing.AssertSmooth(wende);

            var egg = d.Axis(1);
            Assert.Equal("Line,Circle,EggClothoide,Circle", Drawing.Types(egg));
            var info = ((EggClothoideEntity)egg.Entities[2]).eggClothoide;
            Assert.Equal(100, info.firstInterPoint.GetDistanceTo(new Point2d(0, -200)), 6);
            Assert.Equal(55, info.secondInterPoint.GetDistanceTo(new Point2d(40, -200)), 6);
            Assert.Equal(info.A * info.A / 100, info.L1, 6);
            Assert.Equal(info.A * info.A / 55, info.L2, 6);
            Drawing.AssertSmooth(egg);

            var verbund = d.Axis(2);
            Assert.Equal("Line,Clothoide,Circle,Clothoide,Line", Drawing.Types(verbund));
            // the dialog's starting values: A 20, L 10, R 40 on both sides
            Assert.Equal(40, ((CircleEntity)verbund.Entities[2]).circle.Radius);
            Assert.Equal(20, ((ClothoideEntity)verbund.Entities[3]).clothoide.A, 6);
            Assert.Equal(400 - AxisModel.EndOf(verbund.Entities[0]).X, AxisModel.StartOf(verbund.Entities[4]).Y, 6);
            Drawing.AssertSmooth(verbund);
        }

        [Fact]
        public void TransitionsNeedArcsOfTheRightTurn()
        {
            var d = Made("wrongturn");
            double s = 1 / Math.Sqrt(2);
            d.Run("ATAXIS", "eggClothBtn", d.Pick(50 * s, 50 - 50 * s, 0), d.Pick(100 - 50 * s, 100 + 50 * s, 0),
                "ATAXIS", "wendeClothBtn", d.Pick(100 * s, -200 - 100 * s, 1), d.Pick(40 + 55 * s, -200 + 55 * s, 1),
                "ATAXIS", "arcBtn", d.Pick(100 * s, -200 - 100 * s, 1), d.Pick(-50, -300, 1));
            Assert.Contains("Ei-Klothoide: die Bögen müssen gleich drehen", d.Output);
            Assert.Contains("Wende-Klothoide: die Bögen müssen entgegengesetzt drehen", d.Output);
            Assert.Contains("Bitte zwei aufeinander folgende Geraden wählen.", d.Output);
            Assert.Equal("Line,Circle,Line,Circle,Line", Drawing.Types(d.Axis(0)));
            Assert.Equal("Line,Circle,Line,Circle", Drawing.Types(d.Axis(1)));
        }
    }
}
