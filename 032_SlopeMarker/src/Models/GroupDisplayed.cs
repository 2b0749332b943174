/*
 * Collects the drawing entities of one sample group (polyline pairs, single polylines, other
 * entities and an optional border) and grows a bounding box as polylines and the border are added.
 * Other entities never widen that box. SetPosition centres the content inside a cell of the
 * requested size, moves every collected entity there, and can then draw a closed border rectangle
 * with the group's name. After positioning, Box follows the moved content, and includes the border
 * when one is drawn. BoxActual records the rectangle the content was placed into.
 */
using SlopeMarker.Samples;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Models
{
    internal class GroupDisplayed : Group
    {
        public override bool MarkSlope { get; }
        /// <summary>
        /// TopLeft, Width and Height read Box, so before any polyline is added they reflect a
        /// default Extents3d.
        /// </summary>
        public Point3d TopLeft => new Point3d(Box.MinPoint.X, Box.MaxPoint.Y, 0);
        public double Width => Box.MaxPoint.X - Box.MinPoint.X;
        public double Height => Box.MaxPoint.Y - Box.MinPoint.Y;

        public Extents3d Box { get; private set; }
        public Extents3d BoxActual { get; private set; }
        public IEnumerable<PolylinePair> PolylinesPairs => _polylinePairs;
        public IEnumerable<ObjectId> SinglePolylines => _singlePolylines;
        public ObjectId BorderPolyline { get; private set; }

        List<PolylinePair> _polylinePairs { get; } = new List<PolylinePair>();
        List<ObjectId> _singlePolylines = new List<ObjectId>();
        List<ObjectId> _otherEntities = new List<ObjectId>();
        public IEnumerable<ObjectId> Other => _otherEntities;

        /// <summary>
        /// Tells whether Box holds a real extent yet, so the first box replaces the default instead
        /// of being merged with it.
        /// </summary>
        private bool isBoxSet = false;

        public GroupDisplayed(SourceGroup source, bool markSlope = true) : base(source)
        {
            this.MarkSlope = markSlope;
        }

        public void AddOther(params ObjectId[] ids)
        {
            this._otherEntities.AddRange(ids);
        }

        private void AddBox(Extents3d box)
        {
            if (!isBoxSet)
            {
                Box = box;
                isBoxSet = true;
            }
            else
            {
                Box = Merge(Box, box);
            }
        }

        public void AddPolylinePair(ObjectId id1, ObjectId id2, Extents3d box1, Extents3d box2)
        {
            Extents3d tempBox = box1;
            tempBox = Merge(tempBox, box2);
            AddBox(tempBox);
            _polylinePairs.Add(new PolylinePair(id1, id2));
        }

        public void AddPolyline(ObjectId id, Extents3d box)
        {
            AddBox(box);
            _singlePolylines.Add(id);
        }

        void AddBorder(ObjectId id, Extents3d box)
        {
            AddBox(box);
            BorderPolyline = id;
        }

        /// <summary>
        /// Takes the per-axis minimum and maximum of both boxes and sets Z to 0. For example,
        /// (0,0)-(2,1) merged with (1,-1)-(3,0) gives (0,-1)-(3,1).
        /// </summary>
        public static Extents3d Merge(Extents3d e1, Extents3d e2)
        {
            Func<double, double, double> Min = (a1, a2) => a1 < a2 ? a1 : a2;
            Func<double, double, double> Max = (a1, a2) => a1 > a2 ? a1 : a2;

            double minX = Min(e1.MinPoint.X, e2.MinPoint.X);
            double minY = Min(e1.MinPoint.Y, e2.MinPoint.Y);
            double maxX = Max(e1.MaxPoint.X, e2.MaxPoint.X);
            double maxY = Max(e1.MaxPoint.Y, e2.MaxPoint.Y);
            return new Extents3d(
                new Point3d(minX, minY, 0),
                new Point3d(maxX, maxY, 0)
                );
        }

        /// <summary>
        /// Moves every collected entity, skipping null ids such as an unset border, by the vector
        /// from the current TopLeft to topLeft. It then shifts Box by the same vector so the box
        /// keeps matching the content.
        /// </summary>
        void MoveAllTo(TransactionWrapper tw, Point3d topLeft)
        {
            var vector = TopLeft.GetVectorTo(topLeft);
            var allIds = PolylinesPairs.SelectMany(x => new[] { x.Id1, x.Id2 })
                .Concat(SinglePolylines)
                .Concat(Other)
                .Concat(new[] { BorderPolyline })
                .Where(x => !x.IsNull)
                .ToList();

            var move = Matrix3d.Displacement(vector);

            foreach (var id in allIds)
            {
                var ent = tw.GetObjectWrite<Entity>(id);
                ent.TransformBy(move);
            }

            Box = new Extents3d(Box.MinPoint.Add(vector), Box.MaxPoint.Add(vector));
        }

        public void SetPosition(TransactionWrapper tw, Point3d desiredTopLeft, double desiredWidth, double desiredHeight, bool drawBorder = true)
        {
            var thisTopRight = this.Box.MaxPoint;
            var thisBottomLeft = this.Box.MinPoint;
            double originalWidth = thisTopRight.X - thisBottomLeft.X;
            double originalHeight = thisTopRight.Y - thisBottomLeft.Y;

            // The cell is never smaller than the content, so the centring offsets computed below
            // cannot be negative.
            double width = desiredWidth, height = desiredHeight;
            if (width < originalWidth) width = originalWidth;
            if (height < originalHeight) height = originalHeight;

            // Half of the spare space on each axis centres the content. For example, content 8 by
            // 4 in a 10 by 6 cell gives offsets of 1 and 1, so the content's top-left lands 1 to
            // the right of and 1 below desiredTopLeft.
            double deltaX = (width - originalWidth) / 2;
            double deltaY = (height - originalHeight) / 2;

            if (deltaX < 0) deltaX = 0;
            if (deltaY < 0) deltaY = 0;

            var desiredBottomLeft = desiredTopLeft.Add(new Vector3d(
                deltaX,
                -deltaY,
                0
                ));

            // desiredBottomLeft serves as the content's top-left corner here, so BoxActual hangs
            // downward from it by originalHeight.
            this.BoxActual = new Extents3d(new Point3d(
                desiredBottomLeft.X, desiredBottomLeft.Y - originalHeight, 0.0
                ),
                new Point3d(desiredBottomLeft.X + originalWidth, desiredBottomLeft.Y, 0.0));
            // Moving happens before the border is created, so the border, drawn at final cell
            // coordinates, is not shifted by the move.
            MoveAllTo(tw, desiredBottomLeft);

            if (drawBorder)
            {
                // The border spans the whole cell from desiredTopLeft, not just the content. The
                // name text is 3% of the cell height tall and sits one text height below the top
                // edge; for example, a cell height of 20 gives text 0.6 high placed 0.6 down.
                var topLeft = desiredTopLeft;
                var pl = tw.CreateEntity<Polyline>();
                pl.AddPoints(
                    new Point2d(topLeft.X, topLeft.Y),
                    new Point2d(topLeft.X + width, topLeft.Y),
                    new Point2d(topLeft.X + width, topLeft.Y - height),
                    new Point2d(topLeft.X, topLeft.Y - height)
                    );
                pl.Closed = true;

                var text = tw.CreateEntity<DBText>();
                text.TextString = (Source.Name);
                text.Height = (height * 0.03);
                text.Position = (new Point3d(topLeft.X, topLeft.Y - 1 * text.Height, 0));

                // Registering the border widens Box to the full cell. The text goes to the other
                // entities, which leave Box unchanged.
                AddBorder(pl.Id, pl.GeometricExtents);
                _otherEntities.Add(text.Id);
            }
        }
    }
}
