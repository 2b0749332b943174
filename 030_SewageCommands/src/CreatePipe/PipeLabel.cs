/*
 * Places a pipe's label texts and a small wedge-shaped polyline in the AutoCAD model space, around
 * the midpoint between the start and end points. createPipeText computes the slope and gets the
 * label strings from a label-data object chosen by the pipe system. It creates and measures one
 * DBText per string, then passes the measured items plus an arrow placeholder to
 * calculateTextPositions. That method breaks the items into rows, puts the first row above the
 * pipe and later rows below it, and centres each row, all in a frame where the pipe runs along +X.
 * createPipeText then rotates the texts and the wedge about the pipe centre so they follow the
 * pipe and stay readable.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using MyUtilities.Helpers;
using SewageCommands.CreatePipe.PipeLabelDatas;
using SewageCommands.CreatePipe.Selections;
using System;
using System.Collections.Generic;
using System.Linq;
using SewageUtilities.Pipes.PipeCreate;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;

namespace SewageCommands.CreatePipe
{
    class PipeLabel
    {
        /// <summary>
        /// Every entity made here is appended to modelSpace and registered with tr, so tr must be
        /// committed for the entities to persist. smp2dLength is only the run that the slope is
        /// measured against; the room for the label rows comes from the 2D distance between the
        /// endpoints.
        /// </summary>
        public static void createPipeText(Transaction tr, BlockTableRecord modelSpace, Point3d startPoint, Point3d endPoint, double smp2dLength, double pipeAngleRad, UserSelectOptions opts)
        {

            List<Autodesk.AutoCAD.DatabaseServices.Entity> textEntities = new List<Autodesk.AutoCAD.DatabaseServices.Entity>();

            // AppendEntity needs the block table record open for write.
            if (!modelSpace.IsWriteEnabled)
            {
                modelSpace.UpgradeOpen();
            }

            Vector3d directionPlus3D = startPoint.GetVectorTo(endPoint);
            var pipeDiectionVector3d = new MyUtilities.Geometry.Vector3d(directionPlus3D.X, directionPlus3D.Y, directionPlus3D.Z);
            var directionPlus2D = pipeDiectionVector3d.GetAs2d();

            // Guards the slope division: a zero length becomes 0.001, so a rise of 0.5 gives a
            // ratio of 500 instead of infinity.
            if (smp2dLength.AreEqual(0, 1e-9))
            {
                smp2dLength = 0.001;
            }

            // Rise over horizontal run: going from Z 10 to Z 9.5 over 50 units gives -0.01, which
            // is -1 % and -10 ‰; only the per-mille value goes into the normal label.
            double ratio = pipeDiectionVector3d.Z / smp2dLength;
            double valueToTextForPercents = ratio * 100;
            double valueToTextForThousands = valueToTextForPercents * 10;

            // Midpoint of the pipe in 3D; the layout is built around it and the final rotation
            // pivots on it.
            var pipeCenter = new MyUtilities.Geometry.Point3d(startPoint.X, startPoint.Y, startPoint.Z).Add(pipeDiectionVector3d.Multiply(.5));
            // Millimetres divided by 1000, so 200 mm gives 0.2; the label rows keep this width
            // clear around the pipe axis.
            double pipeDiameterScaled = opts.SelectedDiameterMM / 1000d;

            IPipeLabelData pipeLabelData = null;

            switch (opts.PipeSystem)
            {
                case PipeSystem.Freispiegelleitung:
                    pipeLabelData = new NormalPipeSystemLabel(smp2dLength, valueToTextForThousands, opts);
                    break;

                case PipeSystem.Druckleitung:
                    pipeLabelData = new PressuredPipeSystemLabel(smp2dLength, opts);
                    break;
            }

            // Each text is appended, registered with tr, put on the pipe text layer and collected
            // in order, so textEntities[i] matches splitTexts[i].
            var createText = new Func<string, DBText>((s) =>
            {
                DBText txt = new DBText();
                modelSpace.AppendEntity(txt);
                tr.AddNewlyCreatedDBObject(txt, true);

                txt.TextString = s;
                txt.Layer = KDrawLayerManager.pipeTextLayerName;
                textEntities.Add(txt);

                return txt;
            });

            var splitTexts = pipeLabelData.GetTexts().ToList();

            foreach (var t in splitTexts)
            {
                createText(t.SelectedText);
            }


            // TEXT START


            double textHeight = 0.3;
            // The height must be set before the SingleLabelItem constructors below read
            // GeometricExtents, or the widths would be measured at the default height.
            textEntities.ForEach(x => (((DBText)x)).Height = textHeight);

            var smallerOffset = textHeight / 2;

            var arrowOnRight = false;
            var remainingPipeWidth = directionPlus2D.Length;
            double arrowHeight = textHeight * 2;
            double arrowStemHeight = textHeight / 3;

            List<SingleLabelItem> labelItems = new List<SingleLabelItem>();

            for (int i = 0; i < textEntities.Count; i++)
            {
                var currentText = (DBText)textEntities[i];
                var singleItem = new SingleLabelItem(currentText, splitTexts[i]);
                labelItems.Add(singleItem);
            }

            double space = arrowStemHeight; // space "-" between text and arrow inverted

            // With a text height of 0.3, the arrow placeholder is 0.2 wide and 0.78 high (0.6
            // times 1.3); the layout uses only its size.
            var arrowRectangle = new Rectangle<double>(0, 0, space * 2, arrowHeight * (arrowOnRight ? 1 : 1.3));
            var arrow = new SingleLabelItem(arrowRectangle)
            {
                IsArrow = true
            };

            // The arrow goes last, so it ends up at the right end of the last row; the gap between
            // items is 0.15.
            calculateTextPositions(new Point3d(pipeCenter.X, pipeCenter.Y, pipeCenter.Z), pipeDiameterScaled, remainingPipeWidth, true, arrowHeight, space, smallerOffset, labelItems.Concat(new List<SingleLabelItem>() { arrow }).ToArray());

            double oneHalfPipeDiameter = pipeDiameterScaled / 2;

            for (int i = 0; i < textEntities.Count; i++)
            {
                var currentText = (DBText)textEntities[i];
                // These positions are still in the unrotated pipe frame; the rotation below moves
                // them into place.
                currentText.Position = labelItems[i].Position;
            }

            double textAngleRadian = Calculations.GetAngleUserTextAdjustedRad(pipeDiectionVector3d.GetAs2d());

            // upside down if cos converts to negative value, on the angle normalised to 0..2π as the turn below (a pipe due south is turned there)
            bool mirroredText = Math.Cos(textAngleRadian < 0 ? textAngleRadian + 2 * Math.PI : textAngleRadian) < 0;

            var pline = new Polyline();
            modelSpace.AppendEntity(pline);
            tr.AddNewlyCreatedDBObject(pline, true);

            pline.Layer = KDrawLayerManager.pipeTextLayerName;

            // Normally the vertices are added in order; for flipped text each vertex is inserted
            // at index 0, which reverses their order. The widened end then keeps facing the same
            // world direction after the extra half turn.
            int[] verticeIndex = new[] { 0, 1, 2 };

            if (mirroredText)
            {
                verticeIndex = new[] { 0, 0, 0 };
            }

            // The vertices lie 0.3 apart (arrowHeight/2): first a zero-width stem, then the middle
            // vertex starts a segment whose width grows from 0 to space (0.1) towards the next
            // vertex in order.
            pline.AddVertexAt(verticeIndex[0], new Point2d(arrow.Position.X, arrow.Position.Y), 0, 0, 0);
            pline.AddVertexAt(verticeIndex[1], new Point2d(arrow.Position.X + arrowHeight / 2, arrow.Position.Y), 0, space, 0);
            pline.AddVertexAt(verticeIndex[2], new Point2d(arrow.Position.X + arrowHeight, arrow.Position.Y), 0, 0, 0);
            // The vertices are 2D, so the elevation lifts the wedge to the pipe centre's height,
            // matching the Z of the text positions.
            pline.Elevation = pipeCenter.Z;

            // The angle is normalised to 0..2π and turned back by π when its cosine is negative,
            // so the text reads left to right: 135° becomes -45°.
            double rotation2Angle = textAngleRadian;

            if (rotation2Angle < 0)
            {
                rotation2Angle += 2 * Math.PI;
            }

            if (Math.Cos(rotation2Angle) < 0)
            {
                rotation2Angle -= Math.PI;
            }

            // Texts and wedge share one pivot, so their layout relative to the pipe centre is
            // kept.
            Matrix3d d = Matrix3d.Rotation(rotation2Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis,
                                           new Point3d(pipeCenter.X, pipeCenter.Y, pipeCenter.Z));

            textEntities.ForEach(x => x.TransformBy(d));
            pline.TransformBy(d);
        }

        /// <summary>
        /// One layout item: either a DBText with its SingleText, or a bare rectangle of fixed size
        /// such as the arrow. Position is filled in by calculateTextPositions.
        /// </summary>
        private class SingleLabelItem
        {
            public Point3d Position;
            public Rectangle<double> Rectangle { get; private set; }

            public SingleText Text { get; private set; }
            DBText textEntity { get; set; }
            /// <summary>
            /// True only when built with a non-null DBText; rectangle-only items are never
            /// re-measured.
            /// </summary>
            public bool IsTextEntity { get; private set; }
            public bool IsArrow = false;

            public SingleLabelItem(Rectangle<double> rec, Point3d pt = default(Point3d))
            {
                Rectangle = rec;
                Position = pt;
                IsTextEntity = false;
            }

            public SingleLabelItem(DBText dbText, SingleText t, Point3d pt = default(Point3d))
            {
                Position = pt;
                Text = t;

                textEntity = dbText;
                IsTextEntity = textEntity != null;

                RefreshRectangle();
            }

            /// <summary>
            /// Called when a row breaks after this item. It asks Text for its shorter text, writes
            /// the newly selected string into the DBText and re-measures it, so later width sums
            /// use the shorter size; it does nothing for the arrow.
            /// </summary>
            public void SetBreakOnItem()
            {
                if (textEntity != null)
                {
                    Text.UseShorterText();
                    textEntity.TextString = Text.SelectedText;
                    RefreshRectangle();
                }
            }

            /// <summary>
            /// The layout reads only Width and Height; the text is still at its default position
            /// when measured.
            /// </summary>
            private void RefreshRectangle()
            {
                if (!IsTextEntity)
                {
                    return;
                }

                Rectangle<double> textRectangle = new Rectangle<double>();

                var ext = textEntity.GeometricExtents;

                textRectangle.X = ext.MinPoint.X;
                textRectangle.Y = ext.MinPoint.Y;

                textRectangle.Width = ext.MaxPoint.X - ext.MinPoint.X;
                textRectangle.Height = ext.MaxPoint.Y - ext.MinPoint.Y;

                this.Rectangle = textRectangle;
            }
        }

        /// <summary>
        /// Adds arrowWidth to the extent width of each string, measured by writing the string into
        /// tester, and reports a fit when the total is below 90 % of pipeWidth. tester keeps the
        /// last string afterwards.
        /// </summary>
        private static bool DoesFitToSingleLine(double pipeWidth, double arrowWidth, DBText tester, params string[] textsWithSpacing)
        {
            bool fits = false;
            double testerWidth = 0;
            testerWidth += arrowWidth;
            foreach (var t in textsWithSpacing)
            {
                tester.TextString = t;
                RectangleD extents = tester.GeometricExtents.ToRectangle();
                testerWidth += extents.Width;
            }

            if (testerWidth < pipeWidth * 0.9)
            {
                fits = true;
            }

            return fits;
        }

        /// <summary>
        /// Positions are computed around center with the pipe along +X: pipeWidth is the diameter
        /// and pipeLenght2d is the room along the pipe.
        /// </summary>
        private static void calculateTextPositions(Point3d center, double pipeWidth, double pipeLenght2d, bool offsetByPipeDiameter, double arrowWidth, double arrowHeight, double spacingBetweenText, params SingleLabelItem[] texts)
        {
            double pipeRadius = pipeWidth / 2;
            double firstRowTopOffset = offsetByPipeDiameter ? pipeRadius : 0;
            double textHorizontalOffset = spacingBetweenText;
            double textVerticalOffset = textHorizontalOffset / 2;

            var textsList = texts.ToList();
            List<List<SingleLabelItem>> textRows = new List<List<SingleLabelItem>>();
            // 10 % of the length stays free, so a 10-unit pipe gives 9 units per row.
            double usableRowVirtualWidth = pipeLenght2d * 0.9;

            int lastRowIndex = 0;

            while (textsList.Any())
            {
                //checking if not splitted text fits to this row
                double widthOfAllTexts = textsList.Sum(x => x.Rectangle.Width + textHorizontalOffset) - textHorizontalOffset;

                // Gaps are counted only between items: widths 2, 3 and 4 with a 0.15 gap total
                // 9.3, which does not fit 9.
                bool fitsOneRow = widthOfAllTexts < usableRowVirtualWidth;

                if (fitsOneRow)
                {
                    textRows.Add(textsList.ToList());
                    textsList.Clear();
                    continue;
                }

                int indexSplittingRows = 0;
                double usedRowVitrualWidth = 0;

                // Sums a gap plus the width for each item, including the first. With 2, 3, 4 the
                // sum reaches 5.3, and item 2 would push it to 9.45, which is over 9, so the row
                // breaks before item 2 if item 1 allows it. Items without Text, like the arrow,
                // allow a break. The item before the break is shortened.
                for (int i = 0; i < textsList.Count; i++)
                {
                    var singleItem = textsList[i];

                    double itemWidth = singleItem.Rectangle.Width;

                    if (usedRowVitrualWidth + textHorizontalOffset + itemWidth > usableRowVirtualWidth)
                    {
                        //check if to the rest of text fit to row
                        if (i >= 1 && (textsList[i - 1].Text?.AllowLineBreak ?? true))
                        {
                            textsList[i - 1].SetBreakOnItem();
                            indexSplittingRows = i;
                            break;
                        }
                    }

                    usedRowVitrualWidth = usedRowVitrualWidth + textHorizontalOffset + itemWidth;
                }

                // With no allowed break point, the whole remainder becomes one row, which also
                // ends the loop.
                if (indexSplittingRows == 0)
                {
                    indexSplittingRows = textsList.Count;
                }

                textRows.Add(textsList.GetRange(0, indexSplittingRows));
                textsList = textsList.Skip(indexSplittingRows).ToList();
                lastRowIndex++;
            }

            // Top of the first row: pipe radius plus half the gap above the axis, plus the tallest
            // item in that row.
            double relativeTextY = firstRowTopOffset + textVerticalOffset;

            relativeTextY += textRows[0].Max(x => x.Rectangle.Height);

            for (int i = 0; i < textRows.Count; i++)
            {
                var row = textRows[i];
                var textOffset = row.Max(x => x.Rectangle.Height);

                double currentRowOffset = relativeTextY - textOffset;

                double currentTextX = 0;

                for (int j = 0; j < row.Count; j++)
                {
                    var currentItem = row[j];
                    // Items in a row share one Y, the row's bottom, and sit side by side with a
                    // gap; the arrow is shifted right by 20 % of its width and up by half the row
                    // height.
                    currentItem.Position = new Point3d(currentTextX, currentRowOffset, 0);
                    //IF its arrow correct position
                    if (currentItem.IsArrow)
                        currentItem.Position = currentItem.Position.Add(new Vector3d(currentItem.Rectangle.Width * 0.2, textOffset / 2, 0));

                    currentTextX += currentItem.Rectangle.Width + textHorizontalOffset;
                }

                relativeTextY = currentRowOffset - textVerticalOffset;

                // After the first row the next row jumps below the pipe. With radius 0.1, half gap
                // 0.075 and height 0.3, row 0 spans 0.175..0.475 and row 1 spans -0.175..-0.475;
                // later rows stack further down.
                if (i == 0)
                {
                    relativeTextY -= (pipeRadius + pipeRadius + textVerticalOffset);
                }
            }

            bool oneRow = true;

            double centerOfRowsWidthMinusWord = textRows.Max(x => x.Sum(y => y.Rectangle.Width + textHorizontalOffset)) - textHorizontalOffset;

            double yOffsetToCenterOfPipe = oneRow ? 0 : centerOfRowsWidthMinusWord / 2;

            foreach (var row in textRows)
            {
                double startXOffset = 0;

                if (oneRow)
                {
                    // Centres each row on the pipe centre: widths 0.5 and 0.7 with a 0.15 gap make
                    // 1.35, so the row starts 0.675 left of the centre.
                    double rowsWidthMinusSpace = (row.Sum(x => x.Rectangle.Width + textHorizontalOffset)) - textHorizontalOffset;
                    startXOffset = -rowsWidthMinusSpace / 2;
                }
                else
                {
                    startXOffset = -centerOfRowsWidthMinusWord / 2;
                }

                // Moves the items from the local origin to the pipe centre; local Z is 0, so they
                // take center.Z.
                var offsetVector = new Vector3d(startXOffset + yOffsetToCenterOfPipe + center.X, center.Y, center.Z);

                foreach (var r in row)
                {
                    r.Position = r.Position.Add(offsetVector);
                }
            }
        }

    }
}
