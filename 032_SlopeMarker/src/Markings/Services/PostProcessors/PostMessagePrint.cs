/*
 * Post-processor that writes each calculation point's messages as stacked MText labels at that
 * point and frames each label block with a closed rectangle. For every result it labels the source
 * point, plus the intersection point when one exists, with a header naming the section and point
 * index. Every text and frame it creates is registered in SectionEntities as post-drawn.
 */
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Services.PostProcessors
{
    class PostMessagePrint : IPostProcessorService
    {
        Document doc;
        public double TextHeight { get; set; }

        /// <summary>
        /// Text height defaults to 0.2 drawing units and sets both the glyph size and the line
        /// spacing.
        /// </summary>
        public PostMessagePrint(Document doc, double textHeight = 0.2)
        {
            this.doc = doc;
            TextHeight = textHeight;
        }

        public void Apply(PathSection section, IEnumerable<LinePointResult> results, SectionEntities sectionEntities)
        {
            // One transaction covers all labels created for the results of this section.
            using var tw = doc.StartTransaction();

            foreach (LinePointResult result in results)
            {
                Apply(tw, result.SourcePoint, sectionEntities,
                    $"[Source pt] Section {section.Index}, point {result.PointIndex}");
                if (result.IntersectionPoint is { } ip)
                {
                    Apply(tw, ip, sectionEntities,
                        $"[IP pt] Section {section.Index}, point {result.PointIndex}");
                }
            }
        }

        private void Apply(TransactionWrapper tw, CalculationPoint point, SectionEntities sectionEntities, params string[] additionalMessages)
        {
            // The header comes first, so a label block here always has at least one line and
            // PrintMessages never sees an empty sequence from this caller.
            var messages = additionalMessages.Concat(point.Messages);

            var extents = PrintMessages(tw, point.Point, messages, sectionEntities);

            if (extents is { } x)
            {
                // The frame is padded by 10% of the block size on each side; e.g. a block of width
                // 4 and height 1 gets a frame of 4.8 by 1.2.
                double offsetX = x.width * 0.1;
                double offsetY = x.height * 0.1;
                Polyline polyline = tw.CreateEntity<Polyline>();
                polyline.Closed = true;
                polyline.AddPoints(
                    new Point2d(x.left - offsetX, x.top + offsetY),
                    new Point2d(x.left + x.width + offsetX, x.top + offsetY),
                    new Point2d(x.left + x.width + offsetX, x.top - x.height - offsetY),
                    new Point2d(x.left - offsetX, x.top - x.height - offsetY)
                );

                sectionEntities.AddPostDrawn(polyline.Id);
            }
        }

        private (double left, double top, double width, double height)? PrintMessages(TransactionWrapper tw, Point3d position, IEnumerable<string> messages,
            SectionEntities sectionEntities)
        {
            // Returns null when there is nothing to print, and no frame is drawn in that case.
            if (messages == null || !messages.Any())
            {
                return null;
            }

            // The block runs from the first text's top-left corner down to the last text's bottom,
            // as wide as its widest line. This assumes later lines stack downward.
            double minX = -1;
            double minY = -1;
            double maxX = -1;
            double maxY = -1;

            var start = position;
            int i = 0;
            foreach (var message in messages)
            {
                var mText = tw.CreateEntity<MText>();
                mText.TextHeight = TextHeight;
                mText.Contents = message;
                mText.Location = start;

                var bounds = mText.GeometricExtents; // Oh my... It changes with each entity added!
                if (i == 0)
                {
                    minX = bounds.MinPoint.X;
                    maxY = bounds.MaxPoint.Y;
                }

                // maxX keeps the widest line seen so far. minY is overwritten on every line, so it
                // ends at the last line's bottom, while maxY stays at the first line's top.
                maxX = i == 0 ? bounds.MaxPoint.X : System.Math.Max(maxX, bounds.MaxPoint.X);
                minY = bounds.MinPoint.Y;
                sectionEntities.AddPostDrawn(mText.Id);

                // Each next line starts 1.2 text heights lower; with the default 0.2 that is a
                // step of 0.24.
                start = start.Add(new Vector3d(0, -TextHeight * 1.2, 0));
                i++;
            }
            // Returns the top-left corner, the width and the height of the block.
            return (minX, maxY, maxX - minX, maxY - minY);
        }
    }
}
