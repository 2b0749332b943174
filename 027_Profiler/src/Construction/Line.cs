using System.Collections.Generic;
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;
using Profiler.Settings;

namespace Profiler.Construction {
    public class Line : ConstructionObjectSimple, ILineData, IActionData {
        private string endPoint;

        //Vzhledem k tomu, že vykreslováním nejsou zajímava čísla, pouze jejich vzdálenosti
        // jsou zde souřadnice v levém horním rohu (pro levý bok jsou záporné), tudíž dolní pro oba směry, absolutní.
        private Point2D startPosition;
        /// <summary>
        /// Always holds the end with the larger X after Refresh, so drawing and the label midpoint
        /// ignore the direction of the line.
        /// </summary>
        private Point2D endPosition;
        private Angle angle;

        /// <summary>
        /// Constructs line
        /// </summary>
        /// <param name="data">Data for linr</param>
        /// <param name="entry">Parent entry</param>
        /// <param name="id">ID of the line</param>
        public Line(LineData data, Entry entry, ID id) {
            //Setup
            this.myEntry = entry;
            this.name = data.Name;
            this.startPoint = data.StartPoint;
            this.endPoint = data.EndPoint;
            this.side = data.Side;
            this.draw = this.label = true;
            myId = id;

            //Other
            this.Refresh();
        }

        /// <summary>
        /// Length and slope are measured from the named start to the named end before the ends are
        /// swapped. Angle therefore keeps the user's direction while the stored positions are
        /// ordered by X.
        /// </summary>
        public override void Refresh() {
            Point2D startPosition = myEntry.GetPoint(startPoint, side).Position;
            // Uses the property EndPoint, which returns the same field as endPoint.
            Point2D endPosition = myEntry.GetPoint(EndPoint, side).Position;
            double angle = 0, length = 0;
            startPosition.SlopeToPoint(endPosition, ref angle, ref length);
            this.ObjectLenght = length;
            this.angle = Angle.CreateFromRadians(angle);
            if (startPosition.X > endPosition.X) {
                this.startPosition = endPosition;
                this.endPosition = startPosition;
            } else {
                this.startPosition = startPosition;
                this.endPosition = endPosition;
            }
        }

        /// <summary>
        /// Draws the line on given drawer
        /// </summary>
        /// <param name="drawer">Drawer for drawing</param>
        public override void Draw(IDrawer drawer) {
            if (this.draw) {
                this.Draw(drawer, AppSettings.Line);
            }
        }

        public override void DrawLabel(IDrawer drawer) {
            if (label) {
                double x, y;
                // The label sits at the midpoint. For example, ends (-4, 2) and (2, 6) place it at
                // (-1, 4).
                x = this.startPosition.X + this.endPosition.X;
                x /= 2;
                y = this.startPosition.Y + this.endPosition.Y;
                y /= 2;
                drawer.DrawString(x, y, this.name, AppSettings.Line, this.side);
            }
        }

        public void Draw(IDrawer drawer, IStyle style) {
            drawer.DrawLine(this.startPosition.X, this.startPosition.Y, this.endPosition.X, this.endPosition.Y,
                                style, this.side);
        }

        public override double GetLenght() {
            return ObjectLenght;
        }

        #region Properties

        /// <summary>
        /// Returns name of the line
        /// </summary>
        public string Name {
            get {
                return name;
            }
        }

        /// <summary>
        /// Getter of side, where line is built
        /// </summary>
        public DisplaySide Side {
            get {
                return this.side;
            }
        }

        /// <summary>
        /// Name of the start point of the line
        /// </summary>
        public string StartPoint {
            get {
                return this.startPoint;
            }
        }

        /// <summary>
        /// Name of the end point of the line
        /// </summary>
        public string EndPoint {
            get {
                return this.endPoint;
            }
        }

        /// <summary>
        /// Length of the line
        /// </summary>
        public double Lenght {
            get {
                return ObjectLenght;
            }
        }

        /// <summary>
        /// Slope of the given line
        /// </summary>
        public Angle LineSlope {
            get {
                return this.angle;
            }
        }

        public bool Drawed {
            get { return this.draw; }
        }

        public bool Label {
            get { return this.label; }
        }

        public ID MyId {
            get { return myId; }
        }
        #endregion

        public override List<Point2D> GetPoints() {
            return new List<Point2D>() {startPosition, endPosition}; 
        }

        internal void SetDrawAndLabel(bool draw, bool label) {
            this.draw = draw;
            this.label = label;
        }

        internal bool UsesPoint(string name) {
            // Compares names only. The side is ignored, so lines on both sides using this name
            // match.
            if (this.startPoint == name || this.endPoint == name) {
                return true;
            } else {
                return false;
            }
        }

        internal void Delete() {
            // Detaches the line from polylines before removing it from the entry.
            myEntry.RemoveObjectFromPolylines(myId);
            myEntry.RemoveLine(myId);
        }
    }

    public class LineData : IActionData {
        public virtual string Name { get; set; }

        public virtual DisplaySide Side { get; set; }

        public virtual string StartPoint { get; set; }

        public virtual string EndPoint { get; set; }
    }
}
