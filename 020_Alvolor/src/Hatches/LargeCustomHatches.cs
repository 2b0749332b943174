/*
 * Fills a boundary made of line segments and circular arcs with parallel solid bands.
 * PrepareCalculation sets the band direction and a start line just before the boundary.
 * CalculateAndDraw then sweeps pairs of parallel lines, LineThickness apart, across the shape and
 * intersects both lines with every boundary entity. Each pass goes, by its hit counts, to a
 * Calculation method that reduces the hits to pairs of two. RegularCalculation22 orders each pair
 * along the band and pulls both ends back from the boundary by BoundarySpace through the line, arc
 * and two-entity helpers, which rewrite IntersectionObject points in place through ref. It then
 * draws the strip as a closed polyline with a solid hatch on the layer that CalculateAndDraw
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;

namespace Alvolor.Hatches
{
    public class LargeCustomHatches
    {
        /// <summary>
        /// Width of each band: the offset line is built LineThickness away from the stable line,
        /// and the sweep advances by this plus the gap.
        /// </summary>
        public double LineThickness = 0.25;
        /// <summary>
        /// Spacing as entered; PrepareCalculation scales it by |sin(angleOfHatch)| into
        /// distanceBetweenLinesWithAngle, so at the default 150 degrees 1.5 becomes 0.75.
        /// </summary>
        public double DistanceBetweenLines = 1.5;
        /// <summary>
        /// Radians by which VectorOfDirection is rotated to give the band direction; the
        /// constructor sets it from 150 degrees.
        /// </summary>
        public double angleOfHatch;
        /// <summary>
        /// Checked on both lines of a band, once on the raw hits and again after the boundary
        /// clearance has moved the ends.
        /// </summary>
        public double MinimumLineLenght = 1; //m, ako je linija kraca od ove privremena linija se ukida i ne iscrtava
        /// <summary>
        /// Clearance kept at band ends: arcs are grown or shrunk by it and line edges are offset by
        /// it on either side.
        /// </summary>
        public double BoundarySpace = 0.05; //m, ako je 0 linije su na sredinama povrsina
        //Parametri koji se racunaju
        public Vector2d VectorOfDirection = Vector2d.XAxis; //vektor u smeru popune sraffure
        /// <summary>
        /// Unit direction along which both lines of every band run; far reference points placed
        /// along it are used to order hits front to back.
        /// </summary>
        private Vector2d vectorForHatchDirection; //vektor za pomeranje pomocnih linija popune

        /// <summary>
        /// Unit vector perpendicular to the bands, the negated GetPerpendicularVector of
        /// vectorForHatchDirection; the sweep start point advances along it.
        /// </summary>
        public Vector2d vectorOfCalculationDirection; //vektor u pravcu po kome se obavlja proracun

        //Pomocne 
        private const double distanceToOffsetConst = 10000;
        protected Database database;
        /// <summary>
        /// Tiny nudge used to probe just inside a band end; ten times it (0.00001) decides on which
        /// side of an arc the band lies.
        /// </summary>
        private const double littleOffsetConst = 0.000001;

        /// <summary>
        /// Gap between consecutive bands measured along vectorOfCalculationDirection; set once per
        /// run in PrepareCalculation.
        /// </summary>
        private double distanceBetweenLinesWithAngle;

        /// <summary>
        /// The boundary in the order elements were added; PrepareCalculation takes a point from the
        /// first entry, so it must be filled before CalculateAndDraw.
        /// </summary>
        private List<WraperEntity> boundaryEntities = new List<WraperEntity>();


        public LargeCustomHatches(Database db)
        {
            angleOfHatch = Helper.DegreeToRad(150);
            database = db;
        }
        public void AddElement(LineSegment2d lineSegment)
        {
            // Lines and arcs are wrapped alike so that intersection, distance and drawing calls
            // below need not tell them apart.
            boundaryEntities.Add(new WraperEntity(lineSegment));
        }
        public void AddElement(CircularArc2d circularArc)
        {
            boundaryEntities.Add(new WraperEntity(circularArc));
        }

        /// <summary>
        /// Each pass builds two parallel lines, gathers their hits with every boundary entity and
        /// dispatches on the two counts. Passes whose counts match no case, such as "20" or "33",
        /// draw nothing but the sweep goes on. The loop returns only on the first "00" pass that
        /// follows a handled pass, that is once the sweep has left the shape.
        /// </summary>
        public void CalculateAndDraw()
        {
            // The layer must exist before DrawPolyline assigns it to each outline and hatch.
            Helper.CreateAndAssignALayer("123_Knoten_Sperrflächen", Color.FromRgb(0, 0, 0));
            Point2d startPoint = PrepareCalculation();
            bool wasInterseciton = false;
            bool wasMiss = false;
            while (true)
            {
                Line2d stableLine = new Line2d(startPoint, vectorForHatchDirection);
                // The strip between stableLine and this parallel line, LineThickness away, is the
                // band tested on this pass.
                Line2d offsetedLine = new LineInfo(Helper.ToPoint3d_Em(startPoint), Helper.ToPoint3d_Em(startPoint + vectorForHatchDirection)).GetOffsetLine2d(LineThickness);
                List<IntersectionObject> intersectionSegmentsStable = new List<IntersectionObject>();
                List<IntersectionObject> intersectionSegmentsOffseted = new List<IntersectionObject>();

                foreach (var edge in boundaryEntities)
                {
                    var partOfInteresections = edge.IntersectWith(stableLine);
                    if (partOfInteresections != null)
                    {
                        foreach (var item in partOfInteresections)
                        {
                            intersectionSegmentsStable.Add(new IntersectionObject(item, edge));
                        }
                    }

                    partOfInteresections = edge.IntersectWith(offsetedLine);
                    if (partOfInteresections != null)
                    {
                        foreach (var item in partOfInteresections)
                        {
                            intersectionSegmentsOffseted.Add(new IntersectionObject(item, edge));
                        }
                    }
                }

                // Counts are joined as text, so "22" means two hits on each line; a count of ten
                // or more yields a longer string that matches no case.
                string forSwich = intersectionSegmentsStable.Count.ToString() + intersectionSegmentsOffseted.Count.ToString();
                switch (forSwich)
                {
                    case "22":
                        wasInterseciton = true;
                        RegularCalculation22(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    case "44":
                        wasInterseciton = true;
                        Calculation44(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    case "42":
                        wasInterseciton = true;
                        Calculation42(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    case "24":
                        wasInterseciton = true;
                        Calculation24(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    case "34":
                    case "43":
                        wasInterseciton = true;
                        Calculation34_43(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    case "23":
                    case "32":
                        wasInterseciton = true;
                        Calculation23_32(intersectionSegmentsStable, intersectionSegmentsOffseted, stableLine, offsetedLine);
                        break;
                    // A "00" before any hit just means the sweep has not reached the boundary yet,
                    // since PrepareCalculation starts it 5 units short.
                    case "00":
                        if (wasInterseciton)
                        {
                            wasMiss = true;
                        }
                        break;
                }

                if (wasMiss)
                {
                    return;
                }
                // With the defaults this step is 0.75 + 0.25 = 1.0 unit per band.
                startPoint = startPoint + vectorOfCalculationDirection * (distanceBetweenLinesWithAngle + LineThickness);
            }
        }

        /// <summary>
        /// One line has three hits and the other two; after sorting, the middle one of the three is
        /// dropped and the two outermost are used as a single span.
        /// </summary>
        private void Calculation23_32(List<IntersectionObject> firstList, List<IntersectionObject> secondList,
                                                              Line2d firstLine, Line2d secondLine)
        {

            // This point lies 30000 behind the first hit along the band; all hits sit on one line,
            // so their distance to it orders them front to back.
            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);

            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);

            // "32" leaves three hits on the stable line and "23" on the offset line; this picks
            // which list is trimmed to its outer two.
            if (firstList.Count == 3)
            {  // prvi je polilinija - drugi linija

                List<IntersectionObject> firstSmallList = new List<IntersectionObject>();

                //Dodajem kao da je samo 2 tacke
                firstSmallList.Add(firstList[0]);
                firstSmallList.Add(firstList[2]);

                RegularCalculation22(firstSmallList, secondList, firstLine, secondLine);
            }
            else
            { //  // prva je linija - druga polilinija

                List<IntersectionObject> secondSmallList = new List<IntersectionObject>();

                //Dodajem kao da je samo 2 tacke
                secondSmallList.Add(secondList[0]);
                secondSmallList.Add(secondList[2]);

                RegularCalculation22(firstList, secondSmallList, firstLine, secondLine);
            }

        }

        /// <summary>
        /// Same trimming as Calculation23_32, but the other line has four hits, so the trimmed pair
        /// goes on to Calculation24 or Calculation42 to make two bands.
        /// </summary>
        private void Calculation34_43(List<IntersectionObject> firstList,
                                      List<IntersectionObject> secondList,
                                      Line2d firstLine, Line2d secondLine)
        {

            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);
            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);


            //3 tacke u prvoj - 4 tacke u drugoj
            if (firstList.Count == 3)
            {  // prvi je polilinija - drugi linija

                List<IntersectionObject> firstSmallList = new List<IntersectionObject>();

                //Dodajem kao da je samo 2 tacke
                firstSmallList.Add(firstList[0]);
                firstSmallList.Add(firstList[2]);

                Calculation24(firstSmallList, secondList, firstLine, secondLine);
            }
            else
            { //  // prva je linija - druga polilinija

                List<IntersectionObject> secondSmallList = new List<IntersectionObject>();

                //Dodajem kao da je samo 2 tacke
                secondSmallList.Add(secondList[0]);
                secondSmallList.Add(secondList[2]);

                Calculation42(firstList, secondSmallList, firstLine, secondLine);
            }
        }

        /// <summary>
        /// The stable line has two hits and the offset line four: the four split into two spans in
        /// order, and each is paired with the whole stable span, giving two bands.
        /// </summary>
        private void Calculation24(List<IntersectionObject> firstList,
                                   List<IntersectionObject> secondList,
                                   Line2d firstLine, Line2d secondLine)
        {
            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);
            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);


            //Nazovimo druga dva poligona koji se naknadno racunaju
            List<IntersectionObject> secondF = new List<IntersectionObject>();
            List<IntersectionObject> secondS = new List<IntersectionObject>();
            secondF.Add(secondList[0]);
            secondF.Add(secondList[1]);
            secondS.Add(secondList[2]);
            secondS.Add(secondList[3]);
            List<IntersectionObject> secondA = new List<IntersectionObject>();
            // Copies are needed because RegularCalculation22 rewrites intersectionPoint through
            // ref; sharing the objects would start the second band from points the first band
            // already moved.
            secondA.Add(firstList[0].Copy());
            secondA.Add(firstList[1].Copy());
            //Ovde su kopije da se posebno kalkulira
            RegularCalculation22(firstList, secondF, firstLine, secondLine);
            RegularCalculation22(secondA, secondS, firstLine, secondLine);
        }
        /// <summary>
        /// Mirror of Calculation24: the stable line's four hits make two spans, each paired with
        /// the offset line's single span.
        /// </summary>
        private void Calculation42(List<IntersectionObject> firstList,
                                   List<IntersectionObject> secondList,
                                    Line2d firstLine, Line2d secondLine)
        {
            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);
            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);


            //Nazovimo druga dva poligona koji se naknadno racunaju
            List<IntersectionObject> firstF = new List<IntersectionObject>();
            List<IntersectionObject> firstS = new List<IntersectionObject>();
            firstF.Add(firstList[0]);
            firstF.Add(firstList[1]);
            firstS.Add(firstList[2]);
            firstS.Add(firstList[3]);
            List<IntersectionObject> secondA = new List<IntersectionObject>();
            // Copied for the same reason as in Calculation24, since secondList's objects are
            // already handed to the first band.
            secondA.Add(secondList[0].Copy());
            secondA.Add(secondList[1].Copy());

            RegularCalculation22(firstF, secondList, firstLine, secondLine);
            RegularCalculation22(firstS, secondA, firstLine, secondLine);
        }
        /// <summary>
        /// Both lines have four hits: the first two of each form one band and the last two the
        /// other. No object is shared between the bands, so no copies are made.
        /// </summary>
        private void Calculation44(List<IntersectionObject> firstList,
                                    List<IntersectionObject> secondList,
                                     Line2d firstLine, Line2d secondLine)
        {

            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);
            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);


            //Nazovimo sve podpoligone koji se naknadno racunaju - neka se nazivaju prvi, drugi, treci i cetrvrti
            List<IntersectionObject> firstF = new List<IntersectionObject>();
            List<IntersectionObject> firstS = new List<IntersectionObject>();
            List<IntersectionObject> secondF = new List<IntersectionObject>();
            List<IntersectionObject> secondS = new List<IntersectionObject>();

            firstF.Add(firstList[0]);
            firstF.Add(firstList[1]);
            firstS.Add(firstList[2]);
            firstS.Add(firstList[3]);
            secondF.Add(secondList[0]);
            secondF.Add(secondList[1]);
            secondS.Add(secondList[2]);
            secondS.Add(secondList[3]);


            RegularCalculation22(firstF, secondF, firstLine, secondLine);
            RegularCalculation22(firstS, secondS, firstLine, secondLine);
        }

        /// <summary>
        /// Draws one band from two hits per line. It drops short spans, orders the hits, and moves
        /// the rear end (index 0, orientation -1) and then the front end (index 1, orientation 1)
        /// in from the boundary. It then checks direction and length again and draws.
        /// </summary>
        private void RegularCalculation22(List<IntersectionObject> firstList, List<IntersectionObject> secondList,
                                          Line2d firstLine, Line2d secondLine)
        {
            double lineLenght = firstList[0].intersectionPoint.GetDistanceTo(firstList[1].intersectionPoint);
            double secondLineLenght = secondList[0].intersectionPoint.GetDistanceTo(secondList[1].intersectionPoint);
            // With MinimumLineLenght 1, hits 0.8 apart on either line mean no band at all.
            if (lineLenght < MinimumLineLenght || secondLineLenght < MinimumLineLenght)
            {
                return; //ne iscrtava se
            }

            //Obezbedjuje se da su prve dve tacke od prve i druge poliline one koje su blize referentnoj tacki 
            //i da su druge dve tacke one koje su dalje od referentne tacke.
            //Bez toga nesto moze biti pogresno locirano u srafuri
            Point2d firstReferentPoint = firstList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            firstList = SortPoints(firstList, firstReferentPoint);
            Point2d secondReferentPoint = secondList[0].intersectionPoint + vectorForHatchDirection * (-3 * distanceToOffsetConst);
            secondList = SortPoints(secondList, secondReferentPoint);


            //Ovije paziti na tema ivice i razmake
            if (BoundarySpace == 0)
            {
                DrawPolyline(firstList, secondList);
                return;
            }

            try
            {
                //Prvo se posmatraju ivice verikalno nazad
                string typeOfEdges = GetTypeOfEdges(firstList[0], secondList[0], -1);
                switch (typeOfEdges)
                {
                    case "1L":
                        OneLineEdge(ref firstList[0].intersectionPoint, ref secondList[0].intersectionPoint, firstLine, secondLine, -1, firstList[0].intersectionEntity.lineSegment);
                        break;
                    case "1A":
                        OneArcEdge(ref firstList[0].intersectionPoint, ref secondList[0].intersectionPoint, firstLine, secondLine, -1, firstList[0].intersectionEntity.arcSegment, firstList[1].intersectionPoint, secondList[1].intersectionPoint);
                        break;
                    case "2E_BEZ":
                        TwoEntitiesNoBetweenEdge(ref firstList[0].intersectionPoint, ref secondList[0].intersectionPoint, firstLine, secondLine, -1, firstList[0].intersectionEntity, secondList[0].intersectionEntity, firstList[1].intersectionPoint, secondList[1].intersectionPoint);
                        break;
                    case "2E_SA":
                        TwoEntitiesAdvanced(ref firstList[0].intersectionPoint, ref secondList[0].intersectionPoint, firstLine, secondLine, -1, firstList[0].intersectionEntity, secondList[0].intersectionEntity, firstList[1].intersectionPoint, secondList[1].intersectionPoint);
                        break;
                    default:
                        break;
                }

                //Onda se posmatraju ivice vertikalno napred
                typeOfEdges = GetTypeOfEdges(firstList[1], secondList[1], 1);
                switch (typeOfEdges)
                {
                    case "1L":
                        OneLineEdge(ref firstList[1].intersectionPoint, ref secondList[1].intersectionPoint, firstLine, secondLine, 1, firstList[1].intersectionEntity.lineSegment);
                        break;
                    case "1A":
                        OneArcEdge(ref firstList[1].intersectionPoint, ref secondList[1].intersectionPoint, firstLine, secondLine, 1, firstList[1].intersectionEntity.arcSegment, firstList[0].intersectionPoint, secondList[0].intersectionPoint);
                        break;
                    case "2E_BEZ":
                        TwoEntitiesNoBetweenEdge(ref firstList[1].intersectionPoint, ref secondList[1].intersectionPoint, firstLine, secondLine, 1, firstList[1].intersectionEntity, secondList[1].intersectionEntity, firstList[0].intersectionPoint, secondList[0].intersectionPoint);
                        break;
                    case "2E_SA":
                        TwoEntitiesAdvanced(ref firstList[1].intersectionPoint, ref secondList[1].intersectionPoint, firstLine, secondLine, 1, firstList[1].intersectionEntity, secondList[1].intersectionEntity, firstList[0].intersectionPoint, secondList[0].intersectionPoint);
                        break;
                    default:
                        break;
                }

                //Bug - pogresno izgradjvanje tacaka u nekim slucajevima
                LineInfo tempForTest = new LineInfo(Helper.ToPoint3d_Em(firstList[1].intersectionPoint), Helper.ToPoint3d_Em(firstList[0].intersectionPoint));
                // Unless the pair's direction, as LineInfo gives it, stays within 0.1 rad of
                // vectorForHatchDirection, the adjusted points are not drawn.
                if (tempForTest.GetVector2d().GetAngleTo(vectorForHatchDirection) > 0.1)
                {
                    return; //ne iscrtava se
                }
                LineInfo tempForTest2 = new LineInfo(Helper.ToPoint3d_Em(secondList[1].intersectionPoint), Helper.ToPoint3d_Em(secondList[0].intersectionPoint));
                if (tempForTest2.GetVector2d().GetAngleTo(vectorForHatchDirection) > 0.1)
                {
                    return; //ne iscrtava se
                }

                // Lengths are measured again since both ends moved inward; a 1.08 span that loses
                // 0.05 at each perpendicular end becomes 0.98 and is dropped at the default
                // minimum of 1.
                lineLenght = firstList[0].intersectionPoint.GetDistanceTo(firstList[1].intersectionPoint);
                secondLineLenght = secondList[0].intersectionPoint.GetDistanceTo(secondList[1].intersectionPoint);
                if (lineLenght < MinimumLineLenght || secondLineLenght < MinimumLineLenght)
                {
                    return; //ne iscrtava se
                }
                DrawPolyline(firstList, secondList);
            }
            catch (Exception e)
            {
                // Only the message that CircleIsSmall throws is swallowed, which leaves this band
                // undrawn; any other exception propagates.
                if (e.Message != "smanjio se krug")
                {
                    throw;
                }
            }



        }



        /// <summary>
        /// Used when another boundary entity crosses between the two hits of this end ("2E_SA").
        /// The hit deeper inside the band is moved off its own entity, and the other hit is set
        /// where that clearance line or tangent meets its band line, so the end is cut straight
        /// across.
        /// </summary>
        private void TwoEntitiesAdvanced(ref Point2d firstPoint, ref Point2d secondPoint, Line2d firstLine, Line2d secondLine,
                                        int orientation, WraperEntity firstEntity, WraperEntity secondEntity,
                                        Point2d firstPointOposit, Point2d secondPointOposit)
        {
            Vector2d orientationVector = vectorForHatchDirection * orientation;
            Vector2d minusOrientationVector = orientationVector * -1;

            Point2d tempPoint = firstPoint + minusOrientationVector * distanceToOffsetConst;
            Line2d tempLine = new Line2d(tempPoint, vectorOfCalculationDirection);
            // tempLine runs perpendicular to the bands 10000 inside; the hit nearer to it sits
            // deeper in the band and decides the cut.
            if (tempLine.GetDistanceTo(firstPoint) < tempLine.GetDistanceTo(secondPoint))
            {
                //Vreme je za prvi
                if (firstEntity.isLine)
                {
                    // The line helper takes the inward vector and the arc helper the outward one,
                    // matching how each uses it.
                    TeAdvancedLine(ref firstPoint, out secondPoint, firstLine, secondLine, firstEntity, minusOrientationVector);
                }
                else
                {
                    TeAdvancedArc(ref firstPoint, out secondPoint, firstLine, secondLine, firstEntity, orientationVector, firstPointOposit);
                }
            }
            else
            {
                //Vreme je za drugi 
                if (secondEntity.isLine)
                {
                    TeAdvancedLine(ref secondPoint, out firstPoint, secondLine, firstLine, secondEntity, minusOrientationVector);
                }
                else
                {
                    TeAdvancedArc(ref secondPoint, out firstPoint, secondLine, firstLine, secondEntity, orientationVector, secondPointOposit);
                }
            }
        }

        /// <summary>
        /// Moves firstPoint onto the arc grown or shrunk by BoundarySpace, then sets secondPoint
        /// where a tangent of that offset circle meets secondLine.
        /// </summary>
        private void TeAdvancedArc(ref Point2d firstPoint, out Point2d secondPoint, Line2d firstLine, Line2d secondLine, WraperEntity firstEntity, Vector2d orientationVector, Point2d firstPointOposit)
        {
            Point2d tempPoint = firstPoint;
            CircularArc2d tempArc;
            // Probe 0.00001 inward: if that raises the distance to the center, the band lies
            // outside the circle and clearance means radius + BoundarySpace; otherwise it lies
            // inside and means radius − BoundarySpace.
            if ((firstPoint + orientationVector * (-littleOffsetConst) * 10).GetDistanceTo(firstEntity.arcSegment.Center) > firstPoint.GetDistanceTo(firstEntity.arcSegment.Center))
            {
                //U slucaju da se gleda veci arc - svakako veatar do tacke bodje na manji arc ( ravan ivice )
                tempArc = new CircularArc2d(firstEntity.arcSegment.Center, firstEntity.arcSegment.Radius + BoundarySpace);
                Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);
                // Of the two crossings with the grown circle, the one nearer a point 10 units
                // inward is on this end's side.
                Point2d tempReferentPoint = firstPoint + orientationVector * (-10);
                firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde
            }
            else
            {
                //U slucaju da se gleda manji arc - svakako verar do tacke bodje na veci arc ( ravan ivice )

                tempArc = new CircularArc2d(firstEntity.arcSegment.Center, firstEntity.arcSegment.Radius - BoundarySpace);
                Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);
                // Null means firstLine misses the shrunken circle entirely; CircleIsSmall then
                // moves firstPoint near the arc's endpoint or throws.
                if (temorraryIntersecionts == null)
                {
                    //Ovde se radi priti promeni sa firstPoint - prenosim je u drugus smeru
                    //izbaci Exception ako se dogodi
                    CircleIsSmall(ref firstPoint, firstLine, firstEntity.arcSegment, orientationVector, firstPointOposit);


                    double temp1 = firstPoint.GetDistanceTo(tempArc.Center);
                    // Every point of firstLine lies outside tempArc here, so d > r and this is the
                    // tangent length from firstPoint; d = 5 and r = 3 give 4. The circle of that
                    // radius about firstPoint meets tempArc at the tangent points, and the one
                    // nearer the original hit is kept.
                    double temp2 = Math.Sqrt(Math.Pow(temp1, 2) - Math.Pow(tempArc.Radius, 2));
                    CircularArc2d temp3 = new CircularArc2d(firstPoint, temp2);
                    temorraryIntersecionts = temp3.IntersectWith(tempArc);
                    Point2d temp5 = Helper.GetCloserPoint(temorraryIntersecionts, tempPoint);
                    // secondPoint is where the tangent through firstPoint and that touch point
                    // crosses secondLine.
                    secondPoint = secondLine.IntersectWith(new Line2d(temp5, firstPoint))[0];
                    return;
                }
                Point2d tempReferentPoint = firstPoint + orientationVector * 10;
                firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde
            }
            //Rezultujuca tacka je sada na pravom prvom entitiju i preostaje mi
            //da nadjem presek sa drugim arc-om ili sa drugom linijom
            //Ovde mora ivica doci obavezno - mora imati presek
            try
            {
                // The tangent at firstPoint on the offset circle carries the straight cut across
                // to secondLine.
                secondPoint = secondLine.IntersectWith(tempArc.GetTangent(firstPoint))[0];
            }
            catch (Exception)
            {
                //Ako je ipak doslo do zaokruzivanja i da se ne dobije presek onda ovako
                secondPoint = secondLine.IntersectWith(new Line2d(firstPoint, new LineInfo(Helper.ToPoint3d_Em(firstPoint), Helper.ToPoint3d_Em(tempArc.Center)).GetVector2d().GetPerpendicularVector()))[0];
            }
        }

        /// <summary>
        /// Runs when a band line misses the shrunken circle. A closed circle throws the message
        /// that RegularCalculation22 swallows, so the band is dropped. For an open arc, firstPoint
        /// goes on the line at BoundarySpace from the arc endpoint nearest the hit. If exactly one
        /// line entity is then too close, that line's clearance offset is tried instead.
        /// </summary>
        private void CircleIsSmall(ref Point2d firstPoint, Line2d firstLine, CircularArc2d arcSegment, Vector2d orientationVector, Point2d firstPointOposit)
        {
            if (arcSegment.IsClosed())
            {
                throw new Exception("smanjio se krug");
            }
            Point2d[] tempIntersectios;
            //Mora biti unutra zato sada imamo za smer prema arcSegment.Center
            CircularArc2d smallArc = new CircularArc2d(arcSegment.Center, arcSegment.Radius);
            // A full circle of the arc's radius; its crossing nearest a point 10000 inward is the
            // inner hit on this line.
            tempIntersectios = smallArc.IntersectWith(firstLine);
            //Ovde mora postojati presek

            Point2d tst1 = firstPoint + orientationVector * (-distanceToOffsetConst);
            Point2d newCenter = Helper.GetCloserPoint(tempIntersectios, tst1);
            //Vodam se da je tacka firstPoint ustvari tacka u koju se udjre prvi put
            //Merim njenu udaljenost od krajnjih tacaka luka
            //Ukoliko poklapa voditi se da je to tacnog centra
            //ako ne onda se voditi da je tacka pomena po vektoru za distancu od tog luka (to su krajne tacke tipa zaobljenog oblika u kome se utrska)
            Point2d tempReferentForEnd;
            // The arc endpoint nearer that crossing is the corner the band runs into.
            if (newCenter.GetDistanceTo(arcSegment.StartPoint) < newCenter.GetDistanceTo(arcSegment.EndPoint))
            {
                tempReferentForEnd = arcSegment.StartPoint;
            }
            else
            {
                tempReferentForEnd = arcSegment.EndPoint;
            }

            // A circle of radius BoundarySpace about that endpoint; its crossing nearest the
            // inward point is where the line keeps exactly the clearance from the corner.
            CircularArc2d smallestArc = new CircularArc2d(tempReferentForEnd, BoundarySpace);

            tempIntersectios = smallestArc.IntersectWith(firstLine);
            Point2d newCenter2 = Helper.GetCloserPoint(tempIntersectios, tst1);
            // If the new point no longer heads toward the opposite end within 0.1 rad, or leaves
            // less than MinimumLineLenght, the throw drops the band.
            if (new LineInfo(Helper.ToPoint3d_Em(newCenter2), Helper.ToPoint3d_Em(firstPointOposit)).GetVector2d().GetAngleTo(orientationVector) > 0.1)
            {
                throw new Exception("smanjio se krug");
            }

            if (newCenter2.GetDistanceTo(firstPointOposit) < MinimumLineLenght)
            {
                throw new Exception("smanjio se krug");
            }
            firstPoint = newCenter2;

            int brojac = 0;
            WraperEntity linija = null;

            foreach (var item in boundaryEntities)
            {
                // The 0.95 factor leaves a margin, so an entity at exactly BoundarySpace is not
                // counted through rounding.
                if (item.GetDistanceTo(firstPoint) < 0.95 * BoundarySpace)
                {
                    brojac++;
                    linija = item;
                }
            }
            // Further correction happens only when exactly one entity is too close and it is a
            // line; with none or several, firstPoint stays at newCenter2.
            if (brojac != 1)
            {
                return;
            }
            if (!linija.isLine)
            {
                return;
            }
            // 1. javila se tacka
            //javiće se tacka u kojoj čoda blizu neke ivice koja je line
            //mora se kao uklopiti 


            LineInfo temp = new LineInfo(Helper.ToPoint3d_Em(linija.lineSegment.StartPoint), Helper.ToPoint3d_Em(linija.lineSegment.EndPoint));
            Line2d temp1 = temp.GetOffsetLine2d(-BoundarySpace);
            Line2d temp2 = temp.GetOffsetLine2d(+BoundarySpace);
            Point2d tempForTest = firstPoint + orientationVector * (-distanceToOffsetConst);
            Line2d tempTestLine = new Line2d(tempForTest, temp.GetVector2d());
            Line2d pogodjena;
            if (tempTestLine.GetDistanceTo(temp1.PointOnLine) > tempTestLine.GetDistanceTo(temp2.PointOnLine))
            {
                pogodjena = temp2;
            }
            else
            {
                pogodjena = temp1;
            }
            Point2d tempTemp = pogodjena.IntersectWith(firstLine)[0];

            //PROVVERA DA LI TEMP TEMP ZADOVOLJAVA
            brojac = 0;
            foreach (var item in boundaryEntities)
            {
                if (item.GetDistanceTo(tempTemp) < 0.95 * BoundarySpace)
                {
                    brojac++;
                }
            }
            // The offset point replaces firstPoint only if it clears every entity by 0.95 ×
            // BoundarySpace.
            if (brojac == 0)
            {
                firstPoint = tempTemp;
            }


        }

        private void TeAdvancedLine(ref Point2d firstPoint, out Point2d secondPoint, Line2d firstLine, Line2d secondLine, WraperEntity firstEntity, Vector2d minusOrientationVector)
        {
            LineInfo temp = new LineInfo(Helper.ToPoint3d_Em(firstEntity.lineSegment.StartPoint), Helper.ToPoint3d_Em(firstEntity.lineSegment.EndPoint));

            Line2d tempCloser = temp.GetOffsetLine2d(-BoundarySpace);
            Line2d tempFarther = temp.GetOffsetLine2d(+BoundarySpace);

            Point2d tempPoint = firstPoint + minusOrientationVector * distanceToOffsetConst;
            Line2d tempTestLine = new Line2d(tempPoint, temp.GetVector2d());

            Line2d closerUsed;

            if (tempTestLine.GetDistanceTo(tempCloser.PointOnLine) > tempTestLine.GetDistanceTo(tempFarther.PointOnLine))
            {
                closerUsed = tempFarther;
            }
            else
            {
                closerUsed = tempCloser;
            }


            firstPoint = firstLine.IntersectWith(closerUsed)[0];
            secondPoint = secondLine.IntersectWith(closerUsed)[0];
        }

        /// <summary>
        /// The two hits lie on different entities with nothing crossing between them, so each point
        /// is moved off its own entity by itself.
        /// </summary>
        private void TwoEntitiesNoBetweenEdge(ref Point2d firstPoint, ref Point2d secondPoint, Line2d firstLine, Line2d secondLine,
                                                             int orientation, WraperEntity firstEntity, WraperEntity secondEntity,
                                                             Point2d firstPointOposit, Point2d secondPointOposit)
        {
            OnePointForTwoEntitiesNoBE(ref firstPoint, firstLine, orientation, firstEntity, firstPointOposit);
            OnePointForTwoEntitiesNoBE(ref secondPoint, secondLine, orientation, secondEntity, secondPointOposit);
        }

        /// <summary>
        /// Moves a single hit inward by the clearance from its own entity, either a line or an arc,
        /// using the same rules as OneLineEdge and OneArcEdge.
        /// </summary>
        private void OnePointForTwoEntitiesNoBE(ref Point2d firstPoint, Line2d firstLine, int orientation, WraperEntity firstEntity, Point2d firstPointOposit)
        {
            Vector2d orientationVector = vectorForHatchDirection * orientation;
            Vector2d minusOrientationVector = orientationVector * -1;

            if (firstEntity.isLine)
            {
                //Ovde je slucaj da nema smanjenja
                var element = Math.Abs(Math.Sin(Math.Abs(firstLine.Direction.Angle - firstEntity.lineSegment.Direction.Angle)));
                var distance = BoundarySpace / element;

                Vector2d vec = minusOrientationVector * distance;
                firstPoint = firstPoint + vec;
                //Slucaj kada se tacka pomera za razmak
            }
            else
            {
                CircularArc2d tempArc;

                // The same inside/outside probe as in TeAdvancedArc picks the grown or the
                // shrunken circle.
                if ((firstPoint + orientationVector * (-littleOffsetConst) * 10).GetDistanceTo(firstEntity.arcSegment.Center) > firstPoint.GetDistanceTo(firstEntity.arcSegment.Center))
                {
                    //U slucaju da se gleda veci arc - svakako veatar do tacke bodje na manji arc ( ravan ivice )
                    tempArc = new CircularArc2d(firstEntity.arcSegment.Center, firstEntity.arcSegment.Radius + BoundarySpace);
                    Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);
                    Point2d tempReferentPoint = firstPoint + orientationVector * (-10);
                    firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde
                }
                else
                {
                    //U slucaju da se gleda manji arc - svakako verar do tacke bodje na veci arc ( ravan ivice )

                    tempArc = new CircularArc2d(firstEntity.arcSegment.Center, firstEntity.arcSegment.Radius - BoundarySpace);
                    Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);


                    if (temorraryIntersecionts == null)
                    {
                        //Ovde se radi priti promeni sa firstPoint - prenosim je u drugus smeru
                        //izbaci Exception ako se dogodi
                        CircleIsSmall(ref firstPoint, firstLine, firstEntity.arcSegment, orientationVector, firstPointOposit);
                    }
                    else
                    {
                        Point2d tempReferentPoint = firstPoint + orientationVector * 10;
                        firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde
                    }

                }
            }
        }

        /// <summary>
        /// Both hits lie on the same arc. The side of the circle is chosen once from firstPoint's
        /// probe and used for secondPoint too, and each point moves to the offset circle.
        /// </summary>
        private void OneArcEdge(ref Point2d firstPoint, ref Point2d secondPoint, Line2d firstLine, Line2d secondLine, int orientation, CircularArc2d intersectionSegment
                                        , Point2d firstPointOposit, Point2d secondPointOposit)
        {
            Vector2d orientationVector = vectorForHatchDirection * orientation;
            CircularArc2d tempArc;

            if ((firstPoint + orientationVector * (-littleOffsetConst) * 10).GetDistanceTo(intersectionSegment.Center) > firstPoint.GetDistanceTo(intersectionSegment.Center))
            {
                //U slucaju da se gleda veci arc - svakako se ljejve tacke nalaze u manjoj udaljenosti 
                tempArc = new CircularArc2d(intersectionSegment.Center, intersectionSegment.Radius + BoundarySpace);
                Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);
                // The band lies outside the circle here, so the crossing nearer a point 10 units
                // inward is on this end's side.
                Point2d tempReferentPoint = firstPoint + orientationVector * (-10);
                firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde

                temorraryIntersecionts = tempArc.IntersectWith(secondLine);
                tempReferentPoint = secondPoint + orientationVector * (-10);
                secondPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null
            }
            else
            {
                //U slucaju da se gleda manji arc - svakako se ljejve tacke nalaze blize pozitivnoj distanci 
                tempArc = new CircularArc2d(intersectionSegment.Center, intersectionSegment.Radius - BoundarySpace);
                Point2d[] temorraryIntersecionts = tempArc.IntersectWith(firstLine);

                if (temorraryIntersecionts == null)
                {
                    CircleIsSmall(ref firstPoint, firstLine, intersectionSegment, orientationVector, firstPointOposit);
                }
                else
                {
                    // Inside the circle the band's inner part is a chord, so the crossing nearer a
                    // point 10 units outward is the one at this end.
                    Point2d tempReferentPoint = firstPoint + orientationVector * 10;
                    firstPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null ovde
                }

                temorraryIntersecionts = tempArc.IntersectWith(secondLine);
                if (temorraryIntersecionts == null)
                {
                    CircleIsSmall(ref secondPoint, secondLine, intersectionSegment, orientationVector, secondPointOposit);
                }
                else
                {
                    Point2d tempReferentPoint = secondPoint + orientationVector * 10;
                    secondPoint = Helper.GetCloserPoint(temorraryIntersecionts, tempReferentPoint); //valjda nece izaci null
                }
            }
        }

        /// <summary>
        /// Both hits lie on one line edge; the band lines are parallel and cross it at the same
        /// angle, so both shift inward by the same vector.
        /// </summary>
        private void OneLineEdge(ref Point2d firstPoint, ref Point2d secondPoint, Line2d firstLine, Line2d secondLine, int orientation, LineSegment2d intersectionSegment)
        {

            var element = Math.Abs(Math.Sin(Math.Abs(firstLine.Direction.Angle - intersectionSegment.Direction.Angle)));
            var distance = BoundarySpace / element;

            Vector2d orientationVector = vectorForHatchDirection * orientation;
            Vector2d minusOrientationVector = orientationVector * -1;

            Vector2d vec = minusOrientationVector * distance;
            firstPoint = firstPoint + vec;
            secondPoint = secondPoint + vec;
        }

        /// <summary>
        /// Returns "1L" or "1A" when both hits belong to one entity, going by id. Otherwise it
        /// nudges both points 0.000001 inward and joins them. It returns "2E_SA" if any boundary
        /// entity crosses that short segment, else "2E_BEZ".
        /// </summary>
        private string GetTypeOfEdges(IntersectionObject first, IntersectionObject second, int orientation)
        {
            if (first.intersectionEntity.id == second.intersectionEntity.id)
            {
                //prvi i drugi se odnose na istu figuru 
                if (first.intersectionEntity.isLine)
                {
                    //line
                    return "1L";
                }
                else
                {
                    //arc
                    return "1A";
                }
            }
            else
            {
                //prvi i drugi se ne odnose na istu figuru
                //onda treba posmatrati da se toga da li tacke kada se poyemeraju na odredjenu distancu u nekom od pravaca 
                //da li ostaju u okviru čistog 
                Vector2d orientationVector = vectorForHatchDirection * orientation;
                Point2d tempFirst = first.intersectionPoint + orientationVector * (-littleOffsetConst);
                Point2d tempSecond = second.intersectionPoint + orientationVector * (-littleOffsetConst);

                LineSegment2d conectionLine = new LineSegment2d(tempFirst, tempSecond);
                bool conecteTwoEntites = false;
                foreach (var item in boundaryEntities)
                {
                    Point2d[] temp = item.IntersectWith(conectionLine);
                    if (temp != null)
                    {
                        if (temp.Length != 0)
                        {
                            conecteTwoEntites = true;
                            break;
                        }
                    }
                }

                if (conecteTwoEntites == false)
                {
                    return "2E_BEZ";
                }
                else
                {
                    return "2E_SA";
                }

            }
        }

        /// <summary>
        /// Adds a filled Solid to model space in its own transaction; a Solid's third and fourth
        /// corners form the edge opposite the first two, which this first-pair-then-second-pair
        /// order follows.
        /// </summary>
        private void DrawHatch(List<Point2d> firstList, List<Point2d> secondList)
        {
            using (Transaction acTrans = database.TransactionManager.StartTransaction())
            {


                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Solid sld = new Solid(Helper.ToPoint3d_Em(firstList[0]), Helper.ToPoint3d_Em(firstList[1]), Helper.ToPoint3d_Em(secondList[0]), Helper.ToPoint3d_Em(secondList[1]));
                acBlkTblRec.AppendEntity(sld);
                acTrans.AddNewlyCreatedDBObject(sld, true);
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Corners go in loop order first[0], first[1], second[1], second[0], so the closed outline
        /// does not cross itself; each band commits its own transaction.
        /// </summary>
        private void DrawPolyline(List<IntersectionObject> firstList, List<IntersectionObject> secondList)
        {

            using (Transaction acTrans = database.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Polyline acFigura = new Polyline();
                acFigura.AddVertexAt(0, firstList[0].intersectionPoint, 0, 0, 0);
                acFigura.AddVertexAt(1, firstList[1].intersectionPoint, 0, 0, 0);
                acFigura.AddVertexAt(2, secondList[1].intersectionPoint, 0, 0, 0);
                acFigura.AddVertexAt(3, secondList[0].intersectionPoint, 0, 0, 0);
                acFigura.Closed = true;

                acBlkTblRec.AppendEntity(acFigura);
                acTrans.AddNewlyCreatedDBObject(acFigura, true);
                acFigura.Layer = "123_Knoten_Sperrflächen";

                //Hatch za interijer
                ObjectIdCollection acObjIdColl = new ObjectIdCollection();
                // The outline gets an ObjectId only after being appended above, which the hatch
                // loop needs.
                acObjIdColl.Add(acFigura.ObjectId);

                Hatch acHatch = new Hatch();
                // The hatch is added to the model space and transaction before its pattern and
                // associative loop are set.
                acBlkTblRec.AppendEntity(acHatch);
                acTrans.AddNewlyCreatedDBObject(acHatch, true);

                acHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                acHatch.Associative = true;
                acHatch.AppendLoop(HatchLoopTypes.Outermost, acObjIdColl);
                acHatch.EvaluateHatch(true);
                acHatch.Layer = "123_Knoten_Sperrflächen";

                acTrans.Commit();
            }
        }

        /// <summary>
        /// Orders the hits by distance to the reference point and returns a new list; the input
        /// list is left in its order, and ties keep their order.
        /// </summary>
        public List<IntersectionObject> SortPoints(List<IntersectionObject> points, Point2d referentPoint)
        {
            var orderedPoints = points.OrderBy(o => o.intersectionPoint.GetDistanceTo(referentPoint));
            return orderedPoints.ToList();
        }

        /// <summary>
        /// Sets the band direction and step, and returns a start point on a band-parallel line
        /// placed 5 units before the boundary point nearest the sweep's start side.
        /// </summary>
        private Point2d PrepareCalculation()
        {
            VectorOfDirection = VectorOfDirection.GetNormal();
            vectorForHatchDirection = VectorOfDirection.RotateBy(angleOfHatch);
            vectorOfCalculationDirection = vectorForHatchDirection.GetPerpendicularVector() * (-1);
            vectorOfCalculationDirection = vectorOfCalculationDirection.GetNormal();

            // At 150 degrees, |sin| = 0.5, so a spacing of 1.5 gives a gap of 0.75.
            distanceBetweenLinesWithAngle = DistanceBetweenLines * Math.Abs(Math.Sin(angleOfHatch));

            // Fails on an empty boundary, since a point is taken from the first entity.
            Point2d firstPoint = boundaryEntities[0].GetRandomPoint();

            Vector2d pom1 = vectorOfCalculationDirection * -1;
            pom1 = pom1.GetNormal();
            pom1 = pom1 * distanceToOffsetConst;
            Point2d pom2 = firstPoint + pom1;
            // Osa is perpendicular to the calculation direction, so tempForDirectionLine runs
            // parallel to the bands, 10000 behind the sampled boundary point.
            Vector2d Osa = pom1.GetPerpendicularVector();
            Line2d tempForDirectionLine = new Line2d(pom2, Osa);

            double tempMinimum = 20000;
            foreach (var item in boundaryEntities)
            {
                double temp = item.GetDistanceTo(tempForDirectionLine);
                if (temp < tempMinimum)
                {
                    tempMinimum = temp;
                }
            }
            //-5 mora radi olakavanja pronalazenja upoadnog prseka kasnije
            tempMinimum -= 5;
            // If the nearest entity is 9990 from that line, the start lies 9985 along
            // vectorOfCalculationDirection, five units before the first hit.
            Point2d startPointOfCalculation = pom2 + vectorOfCalculationDirection * tempMinimum;

            return startPointOfCalculation;
        }

        /// <summary>
        /// Adds one boundary entity for each segment index of the polyline.
        /// </summary>
        public void LoadFromPolyline(Polyline polyline)
        {
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                if (polyline.GetSegmentType(i) == SegmentType.Line)
                {
                    LineSegment2d lineSegment2d = polyline.GetLineSegment2dAt(i);
                    // A fresh segment is built from the returned end points.
                    LineSegment2d lineSegment2dPom = new LineSegment2d(lineSegment2d.StartPoint, lineSegment2d.EndPoint);
                    AddElement(lineSegment2dPom);
                }
                else if (polyline.GetSegmentType(i) == SegmentType.Arc)
                {
                    CircularArc2d cirularArc2d = polyline.GetArcSegment2dAt(i);
                    CircularArc2d normalizedArc = Helper.GetNormalizedArc(cirularArc2d);
                    AddElement(normalizedArc);
                }
                else
                {
                    // Any other segment type stops the load, with the earlier segments already
                    // added.
                    throw new Exception("Unexpected type in polyline!");
                }
            }
        }

        //DrawEdges
        public void DrawEdges()
        {
            // Draws every stored boundary entity through WraperEntity.Draw, separate from the band
            // calculation.
            foreach (var item in boundaryEntities)
            {
                item.Draw();
            }
        }



    }
}
