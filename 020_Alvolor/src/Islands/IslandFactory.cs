using System;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Islands
{
    /// <summary>
    /// Builds islands from picked roads or a circle. Editor and database are cached statically and
    /// refreshed from the active document at each public entry, so the private helpers rely on a
    /// public method having run first.
    /// </summary>
    public static class IslandFactory
    {
        #region PrivateVariables

        private static Editor ed;
        private static Database db;

        #endregion

        #region CommonProperties

        /// <summary>
        /// Prompts until a line is picked; returns null on cancel. The keyword switches to entering
        /// two points instead.
        /// </summary>
        public static LineInfo SelectLine(string text)
        {
            ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; ;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; ;

            LineInfo line = null;

            while (true)
            {
                PromptEntityOptions peo = new PromptEntityOptions("\nLinie wählen für " + text + " oder: ");
                peo.Keywords.Add("2Points", "2P");

                PromptEntityResult per = ed.GetEntity(peo);

                if (per.Status != PromptStatus.OK && per.Status != PromptStatus.Keyword)
                    return null;
                if (per.Status == PromptStatus.Keyword)
                {
                    // Both entry ways end here, so the caller gets either a line or null and never
                    // has to retry.
                    return SelectPointsForLine(text);
                }

                // Openen der Transaktion f¸r die Selection ab hier damit in den weiteren Schritten die Line objekte witer mit dem Bild verbunden sind.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Nach dem die Transaktion gestartet wurde, Lesen wir die selecktierte Linie
                    //
                    Autodesk.AutoCAD.DatabaseServices.Line l =
                      trans.GetObject(per.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Line;

                    // Any other entity type is reported and the prompt repeats instead of
                    // returning.
                    if (l != null)
                    {
                        // Only start and end are copied into LineInfo, so later swaps never touch
                        // the drawing entity.
                        line = new LineInfo(l.StartPoint, l.EndPoint);
                        break;
                    }
                    else
                        ed.WriteMessage("\nGewähltes Objekt ist keine Linie!");
                }
            }

            return line;
        }

        /// <summary>
        /// Returns null if either point is cancelled. Note the end point is passed as start and the
        /// start as end, so the picked direction is reversed.
        /// </summary>
        private static LineInfo SelectPointsForLine(string text)
        {
            LineInfo line = null;
            PromptPointOptions ppo = new PromptPointOptions("\nStartpunkt der " + text + " wählen: ");
            PromptPointResult ppr = ed.GetPoint(ppo);

            if (ppr.Status != PromptStatus.OK)
                return line;

            Point2d start = Helper.ToPoint2d_Em(ppr.Value);

            ppo = new PromptPointOptions("\nEndpunkt der " + text + " wählen: ");
            ppr = ed.GetPoint(ppo);

            if (ppr.Status != PromptStatus.OK)
                return line;

            Point2d end = Helper.ToPoint2d_Em(ppr.Value);

            // The Z value is dropped by the 2D conversion and rebuilt by ToPoint3d_Em.
            line = new LineInfo(Helper.ToPoint3d_Em(end), Helper.ToPoint3d_Em(start));

            return line;
        }

        /// <summary>
        /// Same loop as SelectLine, but for a circle; the keyword switches to entering a center and
        /// radius.
        /// </summary>
        public static CircleInfo SelectCircle(string text)
        {
            ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; ;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; ;

            CircleInfo circle = null;

            while (true)
            {
                PromptEntityOptions peo = new PromptEntityOptions(text);
                peo.Keywords.Add("CenterAndRadius", "CR");

                PromptEntityResult per = ed.GetEntity(peo);

                if (per.Status != PromptStatus.OK && per.Status != PromptStatus.Keyword)
                    return null;
                if (per.Status == PromptStatus.Keyword)
                {
                    return SelectPointsForCircle();                    
                }

                // Openen der Transaktion f¸r die Selection ab hier damit in den weiteren Schritten die Line objekte witer mit dem Bild verbunden sind.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Nach dem die Transaktion gestartet wurde, Lesen wir den selecktierten Kreis
                    //
                    Autodesk.AutoCAD.DatabaseServices.Circle l =
                      trans.GetObject(per.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Circle;

                    if (l != null)
                    {
                        circle = new CircleInfo(l.Center, l.Radius);
                        break;
                    }
                    else
                        ed.WriteMessage("\nGewähltes Objekt ist kein Kreis!");
                }
            }

            return circle;
        }

        private static CircleInfo SelectPointsForCircle()
        {
            CircleInfo circle = null;

            PromptPointOptions ppo = new PromptPointOptions("\nKreis Zentrum wählen: ");
            PromptPointResult ppr = ed.GetPoint(ppo);

            if (ppr.Status != PromptStatus.OK)
                return circle;

            Point2d center = Helper.ToPoint2d_Em(ppr.Value);

            double radius;
            // Asks again until the text parses; cancel returns null. Any parsed value is accepted,
            // including zero or negative.
            while (true)
            {
                PromptStringOptions pso = new PromptStringOptions("Radius:");
                PromptResult pr = ed.GetString(pso);

                if (pr.Status != PromptStatus.OK)
                    return circle;

                // A comma is turned into a dot so "2,5" and "2.5" both give 2.5 under the
                // invariant culture. Any text with more than one separator, e.g. "1,000.5", then
                // fails and the prompt repeats.
                if (Double.TryParse(pr.StringResult.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out radius))
                {
                    break;
                }
                else
                {
                    ed.WriteMessage("\nBitte eine “Zahl” eingeben!");
                }
            }

            circle = new CircleInfo(Helper.ToPoint3d_Em(center), radius);

            return circle;
        }

        #endregion

        #region SmallIsland Constructor

        // Wird ein kleines Dreieck erzeugt
        // 
        public static Island CreateSmallIsland(LineInfo lineMain, LineInfo lineSecondary, ref double angle)
        {
            ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; ;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; ;

            // This may swap the points of both lines, so the island is built from the reordered
            // lines.
            angle = CalculatePointsAndAngle(lineMain, lineSecondary);

            Island island = CreateSmallIslandObject(angle, lineMain, lineSecondary, db, ed);

            return island;
        }

        #endregion

        #region BigIsland Constructor

        // Wird ein großes Dreieck erzeugt
        // 
        public static Island CreateBigIsland(LineInfo lineMain, LineInfo lineSecondary, ref double angle, bool triangleStatus, int isTriangle,double value)
        {
            ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; ;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; ;

            angle = CalculatePointsAndAngle(lineMain, lineSecondary);

            Island island = CreateBigIslandObject(angle, lineMain, lineSecondary, db, ed);

            // isTriangle 1 only sets the mode; 2 also passes the fixed value. Other values are
            // ignored, and so are both for low and high angles, whose islands have no triangle.
            if (triangleStatus && island is BigIslandMidAngle)
            {
                if(isTriangle == 1)
                {
                    (island as BigIslandMidAngle).CreateTriangleIsland = isTriangle;
                } else if(isTriangle == 2)
                {
                    (island as BigIslandMidAngle).CreateTriangleIsland = isTriangle;
                    (island as BigIslandMidAngle).FixedValueTriangle = value;
                }
            }

            return island;
        }

        #endregion

        #region InstanceCreation

        // Erstellt ein kleines Island-Objekt
        //
        private static Island CreateSmallIslandObject(double angle, LineInfo lineMain, LineInfo lineSeconary, Database db, Editor ed)
        {
            // The angle is split in gon: below 80 is low, above 120 is high, and 80 to 120
            // inclusive is mid. Example: π/2 rad = 100 gon → mid.
            double g = Helper.RadToGon(angle);

            if (g < 80)
            {
                return new SmallIslandLowAngle(ed, db, lineMain, lineSeconary);
            }
            else if (g > 120)
            {
                return new SmallIslandHighAngle(ed, db, lineMain, lineSeconary);
            }
            else
            {
                return new SmallIslandMidAngle(ed, db, lineMain, lineSeconary);
            }
        }

        // Erstellt ein großes Island-Objekt
        //
        private static Island CreateBigIslandObject(double angle, LineInfo lineMain, LineInfo lineSeconary, Database db, Editor ed)
        {
            double g = Helper.RadToGon(angle);

            if (g < 80)
            {
                return new BigIslandLowAngle(ed, db, lineMain, lineSeconary);
            }
            else if (g > 120)
            {
                return new BigIslandHighAngle(ed, db, lineMain, lineSeconary);
            }
            else
            {
                return new BigIslandMidAngle(ed, db, lineMain, lineSeconary);
            }
        }

        #endregion


        #region Points and Angle calc


        /// <summary>
        /// Reorders both lines in place so each starts away from the crossing, then returns the
        /// angle between them in radians. The lines must not be parallel: with no crossing,
        /// pSecondary is null or empty and the index fails.
        /// </summary>
        public static double CalculatePointsAndAngle(LineInfo lineMain, LineInfo lineSeondary)
        {
            Line2d lMain = new Line2d(lineMain.StartPoint2D, lineMain.EndPoint2D);
            Line2d lSecondary = new Line2d(lineSeondary.StartPoint2D, lineSeondary.EndPoint2D);

            // Schnittpunkt ermitteln
            Point2d[] pSecondary = lMain.IntersectWith(lSecondary);

            // Wenn der endpunkt der zweiten Line zu weit vom Schnittpunkt weg ist, müssen wir die Punkte vertauschen
            //
            if (lineSeondary.StartPoint2D.GetDistanceTo(pSecondary[0]) > lineSeondary.EndPoint2D.GetDistanceTo(pSecondary[0]))
            {
                lineSeondary.SwapPoints();
            }

            // Die zweite Line so Transformieren das sie parallel zur X Achse ist und der startpunkt ist auf Y = 0
            //
            LineSegment2d l1 = new LineSegment2d(lineMain.StartPoint2D, lineMain.EndPoint2D);
            Vector2d vSecondary = lineSeondary.GetVector2d();

            // Rotating the main line by minus the secondary line's angle about the crossing makes
            // the secondary line the X axis. The sign of Y then tells which side the main line's
            // start is on.
            l1.TransformBy(Matrix2d.Rotation(-vSecondary.Angle, pSecondary[0]));

            // Korrektur wenn der Startpunkt der ersten Line ¸ber der Zweiten Line also also der Y wert grˆsser ist.
            //
            if (l1.StartPoint.Y < l1.EndPoint.Y)
            {
                lineMain.SwapPoints();
            }

            // Die erste Line so Transformieren das sie im richtigen winkel zur Zweiten Line ist, mit dem Offset das beide Punkte in einem linken winkel zum Schnittpunkt
            // zur Zweiten Linie sind. Damit erhalten wir den winkel zum Mittelpunkt
            //
            l1 = new LineSegment2d(lineSeondary.StartPoint2D, lineSeondary.EndPoint2D);
            Vector2d vMain = lineMain.GetVector2d();

            // Now the main line is the reference: turn the secondary line into its frame, then
            // half a turn, so the end-to-start vector gives the angle between the roads.
            l1.TransformBy(Matrix2d.Rotation(-vMain.Angle, pSecondary[0]));

            // Korrektur zum oben SwapPoints, mit dieser vertauschung erhalten wir die gewünschten werten
            l1.TransformBy(Matrix2d.Rotation(Math.PI, pSecondary[0]));

            // Den winkel anhand der beiden Punkten berechnen
            //
            Vector2d v = new Vector2d(l1.StartPoint.X - l1.EndPoint.X, l1.StartPoint.Y - l1.EndPoint.Y);

            // Vector2d.Angle lies in [0, 2π).
            return v.Angle;
        }

        #endregion

        #region CircleCreate

        /// <summary>
        /// The main line is oriented to start nearer the circle center. It is passed as both lines
        /// of the island.
        /// </summary>
        public static Island CreateCircleIsland(LineInfo lineMain, CircleInfo circleMain)
        {
            ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; ;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; ;

            if (circleMain.CenterPoint2D.GetDistanceTo(lineMain.StartPoint2D) > circleMain.CenterPoint2D.GetDistanceTo(lineMain.EndPoint2D))
            {
                lineMain.SwapPoints();
            }
            Island island = new CircleIsland(ed, db, lineMain, lineMain, circleMain);

            return island;
        }

        #endregion
    }
}
