/*
 * Builds the label for one pipe. It creates four DBText entities (material, diameter times 1000,
 * shaft-to-shaft distance, slope in per mille) and a wedge-shaped polyline arrow in the
 * transaction's block table record, and returns them together. The texts are measured first, then
 * calculateTextPositions packs them into rows that fit 90% of the pipe's plan length and centres
 * the rows on the pipe midpoint in an unrotated frame along +X. Finally every entity is rotated
 * about the midpoint to follow the pipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Pipes;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using MyUtilities.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.Inventories.DataDrawers.Drawers;

/// <summary>
/// Special text layout for pipe inventory
/// </summary>
internal class PipeLabelDrawer
{
    /// <summary>
    /// Returns the created entities
    /// </summary>
    public static IEnumerable<Entity> DrawLabels(TransactionData data, Pipe pipe, double textHeight, bool offsetByPipeDiameter = false, double pipeTotalWidth = 0)
    {
        var ret = new List<Entity>();
        // Entities are created in data.Btr, so it is opened for write first when it is still
        // read-only.
        if (!data.Btr.IsWriteEnabled) data.Btr.UpgradeOpen();

        var lenght = pipe.Length;

        // Holds the diameter times 1000, truncated to int: 0.3 gives 300.
        var lenghtText = (int)(pipe.Diameter * 1000);

        // Material is read only when the selected element is a Kante. Otherwise it stays null and
        // is replaced by a single space below.
        var k = pipe.Abwasser.Auswahlelement as Kante;
        var material = k?.Material;

        var pipeVector = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
        var pipeVector2d = pipeVector.GetAs2d();
        var slopeText = MyUtilities.Helpers.Calculations.GetSlope(pipeVector) * 100;
        // Scaling the percentage by 10 gives per mille. If GetSlope returns 0.005, this is 0.5 %
        // and prints as 5 per mille.
        var slopeTextIntended = slopeText * 10;

        var pipeCenter = pipe.StartPoint.Add(pipeVector.Multiply(0.5));

        var materialText = data.Tr.CreateEntity<DBText>(data.Btr);
        var lenghtTextObj = data.Tr.CreateEntity<DBText>(data.Btr);
        var slopeTextObj = data.Tr.CreateEntity<DBText>(data.Btr);
        var slopeTextIndentedText = data.Tr.CreateEntity<DBText>(data.Btr);

        ret.Add(materialText);
        ret.Add(lenghtTextObj);
        ret.Add(slopeTextObj);
        ret.Add(slopeTextIndentedText);

        materialText.Height = textHeight;
        lenghtTextObj.Height = textHeight;
        slopeTextObj.Height = textHeight;
        slopeTextIndentedText.Height = textHeight;

        if (string.IsNullOrEmpty(material)) material = " ";

        var materialRawText = material;
        var lenghtRawText = lenghtText.ToString();
        var slopeRawText = Math.Abs(slopeTextIntended).ToStringInvariant(1) + "‰";
        
        // material schreiben
        // rohr länge schreiben
        // slope schreiben
        // pfeilspitze schreiben
        // rechtecke mit maximalem umfang
        // alle objekte ablegen
        // alle objekte positionieren mit abstand
        // fertisch!

        // slope text
        var lengthBetweenShafts = 0d;

        Shaft? startShaft = null, endShaft = null;
        // Without both shafts the distance stays 0.
        if (pipe.GetStartEndShaft(ref startShaft, ref endShaft))
        {
            var startP = startShaft!.Center.GetAs2d();
            lengthBetweenShafts = startP.GetVectorTo(endShaft!.Center.GetAs2d()).Length;
        }

        // Das Leerzeichen wird benötigt um den Abstand zum rechten Schachtrand einzubauen
        var lengthBetweenShaftsText = Math.Abs(lengthBetweenShafts).ToStringInvariant(2) + "m ";

        // Zu trennende Texte
        double oneSpace = 0;
        bool hasOneTextTooMuch = false;

        var center2d = pipe.StartPoint.GetAs2d();
        var centerLength2d = center2d.GetVectorTo(pipe.EndPoint.GetAs2d()).Length;
        // Die Breite des Pfeils aus dem Multitext
        var arrowWidth = textHeight * 2;
        var arrowHeight = textHeight / 3;

        // Trailing spaces are included so the fit test measures the texts together with the gaps
        // between them.
        var materialFullString = materialRawText + "  ";
        var lenghtFullString = lenghtRawText + "  ";
        var slopeFullString = slopeRawText + "  ";
        var distanceFullString = lengthBetweenShaftsText + " ";

        // Wenn ein Rohr sehr kurz ist, drucke nur 2 Zeilen
        if (DoesFitToSingleLine(centerLength2d, 0, materialText,
            materialFullString, lenghtFullString, slopeFullString, distanceFullString))
        {
            // DoesFitToSingleLine used materialText as its measuring object and left the last
            // tested string in it, so all four strings are assigned in both branches. The branches
            // differ only in the extra space after the distance text.
            materialText.TextString = materialRawText;
            lenghtTextObj.TextString = lenghtRawText;
            slopeTextObj.TextString = slopeRawText;
            slopeTextIndentedText.TextString = lengthBetweenShaftsText + " ";

            hasOneTextTooMuch = false;
            oneSpace = textHeight / 2;
        }
        else
        {
            slopeTextIndentedText.TextString = lengthBetweenShaftsText;

            materialText.TextString = materialRawText;
            lenghtTextObj.TextString = lenghtRawText;
            slopeTextObj.TextString = slopeRawText;
            oneSpace = textHeight / 2;
        }

        var singleTextMaterial = new SingleText(materialText.GeometricExtents.ToRectangle());
        var singleTextLenght = new SingleText(lenghtTextObj.GeometricExtents.ToRectangle());
        var singleTextSpacing = new SingleText(slopeTextObj.GeometricExtents.ToRectangle());
        var singleTextSlope = new SingleText(slopeTextIndentedText.GeometricExtents.ToRectangle());
        var singleTextArrow = new SingleText(new Rectangle<double>(0, 0, arrowHeight, arrowWidth * (hasOneTextTooMuch ? 1 : 1.3)))
        {
            IsArrow = true
        };

        // Rows are filled in argument order: material, diameter, distance (singleTextSlope), slope
        // (singleTextSpacing), then the arrow. Reordering these arguments changes the label
        // layout.
        calculateTextPositions(CADGraphicsConverter.ToCADPoint(pipeCenter), pipeTotalWidth, centerLength2d,
            offsetByPipeDiameter, arrowWidth, arrowHeight, oneSpace,

            singleTextMaterial, singleTextLenght, singleTextSlope, singleTextSpacing, singleTextArrow);

        var halfPipeWidth = pipeTotalWidth / 2;

        // Positionen errechnet von vorher, nur anwenden
        materialText.Position = singleTextMaterial.Position;
        lenghtTextObj.Position = singleTextLenght.Position;
        slopeTextObj.Position = singleTextSpacing.Position;
        slopeTextIndentedText.Position = singleTextSlope.Position;

        // polylinie
        var rotationAngle = 0d;

        rotationAngle = MyUtilities.Helpers.Calculations.GetAngleUserTextAdjustedRad(pipeVector.GetAs2d());

        // If the text angle faces left, the arrow's points are taken in reverse so that the arrow
        // keeps pointing along the pipe direction after the flip (the flip below, on the angle
        // normalised to 0..2π: a pipe due south is flipped there).
        var isTextUpSideDown = Math.Cos(rotationAngle < 0 ? rotationAngle + 2 * Math.PI : rotationAngle) < 0;

        var arrow = data.Tr.CreateEntity<Polyline>(data.Btr);
        var xOrder = new[] { 0, arrowWidth / 2, arrowWidth };
        if (isTextUpSideDown) xOrder = new[] { arrowWidth, arrowWidth / 2, 0 };
        
        arrow.AddVertexAt(0, new Point2d(singleTextArrow.Position.X + xOrder[0], singleTextArrow.Position.Y), 0, 0, 0);
        // Only the second segment has width, growing from 0 to arrowHeight, so the broad end of
        // the wedge lies at the last vertex.
        arrow.AddVertexAt(1, new Point2d(singleTextArrow.Position.X + xOrder[1], singleTextArrow.Position.Y), 0, arrowHeight, 0);
        arrow.AddVertexAt(2, new Point2d(singleTextArrow.Position.X + xOrder[2], singleTextArrow.Position.Y), 0, 0, 0);
        arrow.Elevation = pipeCenter.Z;

        ret.Add(arrow);

        var angle = rotationAngle;
        
        // Normalising to 0..2π makes this cosine test agree with isTextUpSideDown. For example,
        // 3π/4 has a negative cosine and becomes -π/4, so the text never points into the left
        // half-plane.
        if (angle < 0) angle += 2 * Math.PI;

        if (Math.Cos(angle) < 0) angle -= Math.PI;

        var centerTransform = CADGraphicsConverter.ToCADPoint(pipeCenter);

        // Finally, drehe alles was gezeichnet worden ist
        var rotateMatrix = Matrix3d.Rotation(angle, Vector3d.ZAxis, centerTransform);

        // Rotating about the pipe midpoint maps the +X layout frame onto the pipe direction. All
        // five entities get the same matrix, so their relative layout is kept.
        materialText.TransformBy(rotateMatrix);
        lenghtTextObj.TransformBy(rotateMatrix);
        slopeTextObj.TransformBy(rotateMatrix);
        slopeTextIndentedText.TransformBy(rotateMatrix);
        arrow.TransformBy(rotateMatrix);

        return ret;
    }
    
    /// <summary>
    /// Adds arrowWidth and the measured width of each string, and accepts the fit when the total is
    /// under 90% of pipeWidth. For example, strings totalling 8.5 fit a pipe of 10 (limit 9) but
    /// not a pipe of 9 (limit 8.1).
    /// </summary>
    private static bool DoesFitToSingleLine(double pipeWidth, double arrowWidth, DBText tester, params string[] textsWithSpacing)
    {
        var oneLine = false;
        var cumulativeWidth = 0.0;

        // Der "Pfeil" hat das gleiche Maß wie der Text selber.
        cumulativeWidth += arrowWidth;

        foreach (var s in textsWithSpacing)
        {
            tester.TextString = s;
            var tBounds = tester.GeometricExtents.ToRectangle();

            cumulativeWidth += tBounds.Width;
        }

        // Ein bisschen Toleranz für ein wenig längere Rohre
        if (cumulativeWidth < 0.9 * pipeWidth) oneLine = true;

        return oneLine;
    }
    
    /// <summary>
    /// Packs the texts into rows greedily, then stacks them so the first row lies above the pipe
    /// axis and the later rows lie below it, with the pipe's width between them. Positions start in
    /// a local frame and are then shifted onto center.
    /// </summary>
    private static void calculateTextPositions(Point3d center, double pipeWidth, double pipeLenght2d, bool offsetByPipeDiameter, double arrowWidth, double arrowHeight,
        double spacingBetweenText, params SingleText[] texts)
    {
        var halfPipeWidth = pipeWidth / 2;

        var offsetByPipeWidth = offsetByPipeDiameter ? halfPipeWidth : 0;
        var textHorizontalOffset = spacingBetweenText;
        // With textHeight 0.5 the caller's spacing is 0.25, giving 0.25 between texts in a row and
        // 0.125 between rows.
        var textVerticalOffset = textHorizontalOffset / 2;

        var textToPlace = texts.ToList();
        var lines = new List<List<SingleText>>();

        // 90 % des Rohrs
        var maximumLenghtPerLine = pipeLenght2d * 0.9;

        // Gruppe alle Texte in Gruppen die in 90% des Rohrs passen
        var iteration = 0;
        // Example with limit 9 (pipe 10), spacing 0.25 and widths 3, 2, 3, 1.5, 1.3: the total of
        // 11.8 is too long. The loop below reaches 3.25, 5.5 and 8.75, then stops at 10.5, so the
        // first row takes three texts and the remaining two (3.05) fit the next row.
        while (textToPlace.Any())
        {
            var maxWidthTextToPlace = textToPlace.Sum(x => x.Rectangle.Width + textHorizontalOffset) - textHorizontalOffset;
            bool doAllTextsFit = maxWidthTextToPlace < maximumLenghtPerLine;

            // Alle Texte passen in einer Zeile?
            if (doAllTextsFit)
            {
                lines.Add(textToPlace.ToList());
                textToPlace.Clear();
            }
            else
            {
                var slicePosition = 0;
                var countedSum = 0.0;
                for (var i = 0; i < textToPlace.Count; i++)
                {
                    var t = textToPlace[i];

                    var d = t.Rectangle.Width;
                    if (countedSum + textHorizontalOffset + d < maximumLenghtPerLine) countedSum += textHorizontalOffset + d;
                    else
                    {
                        slicePosition = i;
                        break;
                    }
                }

                // Falls der erste Text aus irgendwelchen Gründen schon länger als 90% des Rohres ist, 1 Text pro Zeile
                if (slicePosition == 0) slicePosition = 1;

                // Each pass takes at least one text, so the loop ends even when a single text is
                // wider than the limit.
                lines.Add(textToPlace.GetRange(0, slicePosition));
                textToPlace = textToPlace.Skip(slicePosition).ToList();
            }
            
            iteration++;
        }

        // Platziere Zeile für Zeile
        var pipeCenterY = offsetByPipeWidth + textVerticalOffset +
            lines[0].Max(x => x.Rectangle.Height);

        // pipeCenterY starts at the first row's top: the offset, plus the vertical gap, plus the
        // row's tallest text. Each row's baseline is that top minus the row's own height.
        for (var lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            var texts2 = lines[lineIndex];
            var rowHeight = texts2.Max(x => x.Rectangle.Height);

            var line = pipeCenterY - rowHeight;

            var horizontalPos = 0.0;

            for (var i = 0; i < texts2.Count; i++)
            {
                var t = texts2[i];
                t.Position = new Point3d(horizontalPos, line, 0);

                // Raises the arrow by half the row height so the wedge sits mid-row instead of on
                // the baseline.
                if (t.IsArrow) t.Position = t.Position.Add(new Vector3d(0,rowHeight / 2,0));

                horizontalPos += t.Rectangle.Width + textHorizontalOffset;
            }

            // After the first row, the next top drops by the full pipe width plus a gap. With
            // offsetByPipeDiameter, pipe width 0.6 and gap 0.125, row one's bottom sits at 0.425
            // and row two's top at -0.425, mirrored about the axis.
            pipeCenterY = line - textVerticalOffset;

            // die zweite Zeile nach unten schieben, um Platz für das Rohr zu schaffen
            if (lineIndex == 0) pipeCenterY -= halfPipeWidth + halfPipeWidth + textVerticalOffset;
        }

        var oneLine = true;

        // Zentriere die Texte zum Schacht
        var totalWidth = lines.Max(x => x.Sum(y => y.Rectangle.Width) + (x.Count - 1) * textHorizontalOffset);

        double firstLineOffsetCorrection = oneLine
            ? 0
            : totalWidth / 2 - arrowWidth / 2;

        // zwei zeilen aber eine pfeilzeile?
        // macht keinen Sinn für breite Rohre
        if (lines[0].Count > 1) firstLineOffsetCorrection = 0;

        // Each row is shifted left by half its own width and then onto center, so every row is
        // centred on the pipe midpoint. A row 8.5 wide spans -4.25 to 4.25 around it.
        foreach (var t in lines)
        {
            double rowTotalWidth = 0;
            if (oneLine)
            {
                var w = t.Sum(x => x.Rectangle.Width + textHorizontalOffset) - textHorizontalOffset;
                rowTotalWidth = -(w / 2);
            }
            else rowTotalWidth = -(totalWidth / 2);

            var currentVector = new Vector3d(rowTotalWidth + firstLineOffsetCorrection + center.X, center.Y, center.Z);

            foreach (var k in t) k.Position = k.Position.Add(currentVector);
        }
    }

    /// <summary>
    /// Working record for one label item: its measured extents, the position calculateTextPositions
    /// assigns to it, and whether it is the arrow.
    /// </summary>
    private class SingleText(Rectangle<double> rec, Point3d pt = new Point3d())
    {
        public Rectangle<double> Rectangle = rec;
        public Point3d Position = pt;
        public bool IsArrow = false;
    }
}
