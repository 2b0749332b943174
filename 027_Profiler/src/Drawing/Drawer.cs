using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Format066Holder;
using Profiler.Enums;
using Profiler.Select;
using Profiler.Settings;

namespace Profiler.Drawing
{
    /// <summary>
    /// Draws the selected station on the layers of the drawing area: the bottom layer holds the
    /// background, grid and scale, the middle layer the station (level lines or construction), the
    /// top layer the cursor and the selected objects, and the zoom box an enlarged view around the
    /// cursor. Profile coordinates are in metres with Y up; objects of the left side are kept with
    /// positive X and are mirrored when drawn for that side.
    /// </summary>
    public class Drawer : IDrawer
    {
        /// <summary>
        /// One shared drawer. Dispose only drops it, so the next Instance call builds a fresh one
        /// with zoom level 1, zoom box factor 3 and no pan.
        /// </summary>
        private static Drawer instance;

        public static Drawer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Drawer();
                }
                return instance;
            }
        }

        public static void Dispose()
        {
            instance = null;
        }

        private static readonly IStyle DefaultPoint = new StyleBase(Color.Blue, 1, Color.Blue, 8);
        private static readonly IStyle DefaultLine = new StyleBase(Color.DarkGreen, 1, Color.DarkGreen, 8);
        private static readonly IStyle DefaultOther = new StyleBase(Color.Black, 1, Color.Black, 8);
        private static readonly IStyle DefaultSelected = new StyleBase(Color.OrangeRed, 3, Color.OrangeRed, 8);

        /// <summary>
        /// A whole set of surfaces and their sizes. It is replaced as a unit so that a saved set
        /// keeps its own bitmaps and sizes together.
        /// </summary>
        private class Layers
        {
            public Bitmap Top, Middle, Bottom, Zoom;
            public double Width, Height, ZoomWidth, ZoomHeight, OffsetX, OffsetZ;
        }

        private Layers layers = new Layers();
        private Layers savedLayers;

        /// <summary> Graphics the IDrawer calls go to. </summary>
        private Graphics target;

        private int zoomLevel = 1;
        private int zoomFactor = 3;
        private double panX, panY;
        private double scale = 1, originX, originY;

        private bool mouseInside;
        private bool mouseDown;
        private int mouseX, mouseY;

        /// <summary>
        /// Takes new surfaces to draw on. x and z place the middle layer inside the bottom layer:
        /// x its left edge, z the height of the bottom layer left over below it.
        /// </summary>
        public void ImageResized(double width, double height, double zoomWidth, double zoomHeight, Bitmap top, Bitmap middle, Bitmap bottom, Bitmap zoom, double x, double z)
        {
            // A new object rather than changed fields, so a set held in savedLayers is left as it
            // was.
            layers = new Layers
            {
                Top = top,
                Middle = middle,
                Bottom = bottom,
                Zoom = zoom,
                Width = width,
                Height = height,
                ZoomWidth = zoomWidth,
                ZoomHeight = zoomHeight,
                OffsetX = x,
                OffsetZ = z
            };
        }

        /// <summary> Zoom of the track bar: 1 shows the whole station, each step enlarges it. </summary>
        public void SetZoomLevel(int level)
        {
            // Levels below 1 count as 1. Back at 1 the pan is dropped, so the whole station is
            // centred again.
            zoomLevel = Math.Max(1, level);
            if (zoomLevel == 1)
            {
                panX = panY = 0;
            }
        }

        /// <summary> Switches the zoom box between 3 and 6 times enlargement. </summary>
        public void ToggleZoom()
        {
            zoomFactor = zoomFactor == 3 ? 6 : 3;
        }

        /// <summary> The polyline window draws on its own surfaces until it closes. </summary>
        public void PolylineDrawingStarted()
        {
            // Surfaces passed to ImageResized from now on replace only the current set;
            // PolylineDrawingFinished restores this one.
            savedLayers = layers;
        }

        public void PolylineDrawingFinished()
        {
            if (savedLayers != null)
            {
                layers = savedLayers;
                savedLayers = null;
            }
        }

        public void MouseEnteredDrawingArea()
        {
            mouseInside = true;
        }

        public void MouseExitedDrawingArea()
        {
            mouseInside = false;
            // Leaving the area ends any press as well.
            mouseDown = false;
        }

        public void MouseMoved(int x, int y)
        {
            mouseX = x;
            mouseY = y;
        }

        /// <summary> When zoomed in, a click centres the drawing on the clicked place. </summary>
        public void MousePressed(int x, int y)
        {
            mouseDown = true;
            mouseX = x;
            mouseY = y;
            if (zoomLevel > 1)
            {
                // The pan moves by the world distance from the centre of the middle layer to the
                // click, using the scale of the last redraw. Example: at 20 px/m, a click 100 px
                // right of centre adds 5 m to panX. It takes effect at the next RedrawAll.
                panX += ToWorldX(x) - ToWorldX(layers.Width / 2);
                panY += ToWorldY(y) - ToWorldY(layers.Height / 2);
            }
        }

        public void MouseReleased()
        {
            mouseDown = false;
        }

        public void RedrawAll()
        {
            // The scale comes first because the grid and the station both use it. The top layer is
            // drawn last because the zoom box copies the middle and top layers.
            ComputeScale();
            DrawBottomLayer();
            if (layers.Middle != null)
            {
                // While target is set, the IDrawer calls from the station go to the middle layer.
                // Afterwards it is null again, so calls made outside a redraw are ignored.
                using (target = Graphics.FromImage(layers.Middle))
                {
                    target.SmoothingMode = SmoothingMode.AntiAlias;
                    target.Clear(Color.Transparent);
                    Selection.SelectedStation?.Draw(this);
                }
                target = null;
            }
            RedrawTopLayer();
        }

        public void RedrawTopLayer()
        {
            if (layers.Top == null)
            {
                return;
            }
            using (target = Graphics.FromImage(layers.Top))
            {
                target.SmoothingMode = SmoothingMode.AntiAlias;
                target.Clear(Color.Transparent);
                DrawSelection();
                if (mouseInside)
                {
                    using (Pen pen = new Pen(Color.Gray))
                    {
                        target.DrawLine(pen, 0, mouseY, (float)layers.Width, mouseY);
                        target.DrawLine(pen, mouseX, 0, mouseX, (float)layers.Height);
                    }
                    // The cursor position in metres, read back through the current scale and
                    // origin.
                    string text = AppSettings.FormatDoubleForDisplay(ToWorldX(mouseX)) + " / " + AppSettings.FormatDoubleForDisplay(ToWorldY(mouseY));
                    using (Font font = new Font(FontFamily.GenericSansSerif, 8))
                    {
                        target.DrawString(text, font, Brushes.Black, mouseX + 4, mouseY - 16);
                    }
                }
            }
            target = null;
            // The zoom box is drawn after the top layer so it shows the fresh cursor and
            // selection.
            DrawZoom();
        }

        #region IDrawer

        public void DrawPoint(double x, double y, IStyle style)
        {
            if (target == null)
            {
                return;
            }
            style = style ?? DefaultPoint;
            float px = ToScreenX(x), py = ToScreenY(y);
            // Half the marker size in pixels, at least 2, so a point stays visible when the
            // setting is 0. The marker spans 2 * d.
            float d = (float)Math.Max(AppSettings.PointDrawLenght, 2);
            // The pen is at least 1 pixel wide, whatever the style size.
            using (Pen pen = new Pen(style.Color, Math.Max(style.Size, 1)))
            {
                switch (AppSettings.PointDraw)
                {
                    case PointDrawStyle.PLUS:
                        target.DrawLine(pen, px - d, py, px + d, py);
                        target.DrawLine(pen, px, py - d, px, py + d);
                        break;
                    case PointDrawStyle.CIRCLE:
                        target.DrawEllipse(pen, px - d, py - d, 2 * d, 2 * d);
                        break;
                    default:
                        target.DrawLine(pen, px - d, py - d, px + d, py + d);
                        target.DrawLine(pen, px - d, py + d, px + d, py - d);
                        break;
                }
            }
        }

        public void DrawLine(double x1, double y1, double x2, double y2, IStyle style)
        {
            if (target == null)
            {
                return;
            }
            style = style ?? DefaultLine;
            using (Pen pen = new Pen(style.Color, Math.Max(style.Size, 1)))
            {
                target.DrawLine(pen, ToScreenX(x1), ToScreenY(y1), ToScreenX(x2), ToScreenY(y2));
            }
        }

        public void DrawString(double x, double y, string s, IStyle style)
        {
            if (target == null || string.IsNullOrEmpty(s))
            {
                return;
            }
            style = style ?? DefaultOther;
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(style.TextSize, 6)))
            using (Brush brush = new SolidBrush(style.TextColor))
            {
                // The text sits above and to the right of its anchor: 3 px right, with its bottom
                // 1 px above it.
                target.DrawString(s, font, brush, ToScreenX(x) + 3, ToScreenY(y) - font.Height - 1);
            }
        }

        public void DrawPoint(double x, double y, IStyle style, DisplaySide side)
        {
            DrawPoint(Mirror(x, side), y, style);
        }

        public void DrawLine(double x1, double y1, double x2, double y2, IStyle style, DisplaySide side)
        {
            DrawLine(Mirror(x1, side), y1, Mirror(x2, side), y2, style);
        }

        public void DrawString(double x, double y, string s, IStyle style, DisplaySide side)
        {
            DrawString(Mirror(x, side), y, s, style);
        }

        #endregion

        private static double Mirror(double x, DisplaySide side)
        {
            // Left-side objects are kept with positive X. Negating puts them left of the axis.
            return side == DisplaySide.LEFT ? -x : x;
        }

        /// <summary>
        /// Fits the extents of the selected station into the middle layer with a margin, keeping the
        /// same scale for X and Y, then applies the zoom level and the pan.
        /// </summary>
        private void ComputeScale()
        {
            if (layers.Width <= 0 || layers.Height <= 0)
            {
                return;
            }
            // Extents of 24 by 10 m, used without a station or when its extents cannot be read.
            Point2D min = new Point2D(-12, -5), max = new Point2D(12, 5);
            if (Selection.SelectedStation != null)
            {
                try
                {
                    min = Selection.SelectedStation.MinValues();
                    max = Selection.SelectedStation.MaxValues();
                }
                catch (Exception)
                {
                    // A station without the lines its extents need keeps the default extents.
                }
            }
            // Each extent is at least 1 m, so a single point or a vertical line does not divide by
            // zero.
            double w = Math.Max(max.X - min.X, 1), h = Math.Max(max.Y - min.Y, 1);
            // Example: a 900x400 px layer and extents of 30x10 m give min(27, 36) = 27 px/m; zoom
            // level 2 makes it 54.
            scale = Math.Min(layers.Width * 0.9 / w, layers.Height * 0.9 / h) * zoomLevel;
            double cx = (min.X + max.X) / 2 + panX, cy = (min.Y + max.Y) / 2 + panY;
            // The origin is the world position of the top-left pixel, chosen so that the centre of
            // the extents plus the pan lands mid-layer. Example: cx 0, width 900, scale 27 gives
            // originX = -16.67.
            originX = cx - layers.Width / 2 / scale;
            originY = cy + layers.Height / 2 / scale;
        }

        private float ToScreenX(double x)
        {
            return (float)((x - originX) * scale);
        }

        private float ToScreenY(double y)
        {
            // Screen Y grows downwards while profile Y grows upwards.
            return (float)((originY - y) * scale);
        }

        private double ToWorldX(double x)
        {
            return x / scale + originX;
        }

        private double ToWorldY(double y)
        {
            return originY - y / scale;
        }

        /// <summary>
        /// Background, millimetre-paper grid and the scale along the edges of the middle layer.
        /// </summary>
        private void DrawBottomLayer()
        {
            Bitmap bottom = layers.Bottom;
            if (bottom == null)
            {
                return;
            }
            float left = (float)layers.OffsetX;
            // The top of the middle layer inside the bottom bitmap. Example: bottom 500 px, middle
            // 400 px, 60 px below gives 40.
            float top = (float)(bottom.Height - layers.Height - layers.OffsetZ);
            using (Graphics g = Graphics.FromImage(bottom))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7))
            using (Pen minor = new Pen(Color.FromArgb(255, 232, 232, 232)))
            using (Pen major = new Pen(Color.FromArgb(255, 200, 200, 200)))
            {
                g.Clear(Color.WhiteSmoke);
                double step = GridStep();
                // Without a usable scale only the background is drawn.
                if (step <= 0)
                {
                    return;
                }
                // Start at the grid line at or left of the left edge, so the first line is not
                // skipped.
                double x0 = Math.Floor(ToWorldX(0) / step) * step;
                // The bottom edge in world Y, rounded down to a grid line. The loop below climbs
                // until the line passes the top edge.
                double y0 = Math.Floor(ToWorldY(layers.Height) / step) * step;
                for (double x = x0; ToScreenX(x) <= layers.Width; x += step)
                {
                    float sx = left + ToScreenX(x);
                    // Every fifth line is major. The step/100 tolerance absorbs the drift of
                    // repeated addition. Example: a 0.2 m step makes every 1 m line major.
                    bool isMajor = Math.Abs(Math.Round(x / (step * 5)) * step * 5 - x) < step / 100;
                    if (AppSettings.DrawBackGroundMMGrid || isMajor)
                    {
                        g.DrawLine(isMajor ? major : minor, sx, top, sx, top + (float)layers.Height);
                    }
                    if (isMajor)
                    {
                        // The label goes under the middle layer but is kept inside the bitmap.
                        g.DrawString(AppSettings.FormatDoubleForDisplay(x), font, Brushes.Black, sx + 1, Math.Min(top + (float)layers.Height, bottom.Height - font.Height));
                    }
                }
                for (double y = y0; ToScreenY(y) >= 0; y += step)
                {
                    float sy = top + ToScreenY(y);
                    bool isMajor = Math.Abs(Math.Round(y / (step * 5)) * step * 5 - y) < step / 100;
                    if (AppSettings.DrawBackGroundMMGrid || isMajor)
                    {
                        g.DrawLine(isMajor ? major : minor, left, sy, left + (float)layers.Width, sy);
                    }
                    if (isMajor)
                    {
                        // Y labels sit at the left edge of the bitmap, centred on their line.
                        g.DrawString(AppSettings.FormatDoubleForDisplay(y), font, Brushes.Black, 0, sy - font.Height / 2);
                    }
                }
            }
        }

        /// <summary> A grid step of 1, 2 or 5 times a power of ten, about 10 pixels apart. </summary>
        private double GridStep()
        {
            if (scale <= 0 || double.IsInfinity(scale) || double.IsNaN(scale))
            {
                return 0;
            }
            // raw is the metres covered by 10 px, rounded up to 1, 2 or 5 times a power of ten.
            // Example: 27 px/m gives raw 0.37 and power 0.1, so the step is 0.5 m, 13.5 px apart.
            double raw = 10 / scale;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            foreach (double m in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                if (m * power >= raw)
                {
                    return m * power;
                }
            }
            return 10 * power;
        }

        /// <summary> The selected positions (a polyline being built) or the selected object. </summary>
        private void DrawSelection()
        {
            // Positions are drawn as points joined in list order. Only when there are none is the
            // single object with the selected ID highlighted.
            List<Point2D> objects = SelectedObjects.GetObjects();
            if (objects != null && objects.Count > 0)
            {
                Point2D previous = null;
                foreach (Point2D p in objects)
                {
                    DrawPoint(p.X, p.Y, DefaultSelected);
                    if (previous != null)
                    {
                        DrawLine(previous.X, previous.Y, p.X, p.Y, DefaultSelected);
                    }
                    previous = p;
                }
                return;
            }
            ID id = SelectedObjects.GetId();
            if (id == null || Selection.SelectedStation == null)
            {
                return;
            }
            try
            {
                // SelectedDrawer forces the selection style and leaves out text.
                Selection.SelectedStation.Draw(new SelectedDrawer(this), new List<ID> { id });
            }
            catch (Exception)
            {
                // An object that is no longer in the station is not highlighted.
            }
        }

        /// <summary>
        /// The bottom and middle layers around the cursor, enlarged into the zoom box.
        /// </summary>
        private void DrawZoom()
        {
            Bitmap zoom = layers.Zoom;
            if (zoom == null || layers.Middle == null)
            {
                return;
            }
            using (Graphics g = Graphics.FromImage(zoom))
            {
                g.Clear(Color.WhiteSmoke);
                if (!mouseInside)
                {
                    return;
                }
                // The source area is the box size divided by the factor, centred on the cursor.
                // Example: a 300x150 box at factor 3 copies 100x50 pixels.
                float w = zoom.Width / (float)zoomFactor, h = zoom.Height / (float)zoomFactor;
                RectangleF source = new RectangleF(mouseX - w / 2, mouseY - h / 2, w, h);
                RectangleF dest = new RectangleF(0, 0, zoom.Width, zoom.Height);
                // Nearest neighbour keeps the enlarged pixels sharp instead of blending them.
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                // The middle layer goes first so the cursor and selection stay on top.
                g.DrawImage(layers.Middle, dest, source, GraphicsUnit.Pixel);
                g.DrawImage(layers.Top, dest, source, GraphicsUnit.Pixel);
            }
        }

        /// <summary> Draws what it is given in the selection style. </summary>
        private class SelectedDrawer : IDrawer
        {
            private readonly Drawer drawer;

            public SelectedDrawer(Drawer drawer)
            {
                this.drawer = drawer;
            }

            public void DrawPoint(double x, double y, IStyle style)
            {
                drawer.DrawPoint(x, y, DefaultSelected);
            }

            public void DrawLine(double x1, double y1, double x2, double y2, IStyle style)
            {
                drawer.DrawLine(x1, y1, x2, y2, DefaultSelected);
            }

            /// <summary>
            /// Text is not drawn in the selection.
            /// </summary>
            public void DrawString(double x, double y, string s, IStyle style)
            {
            }

            public void DrawPoint(double x, double y, IStyle style, DisplaySide side)
            {
                drawer.DrawPoint(x, y, DefaultSelected, side);
            }

            public void DrawLine(double x1, double y1, double x2, double y2, IStyle style, DisplaySide side)
            {
                drawer.DrawLine(x1, y1, x2, y2, DefaultSelected, side);
            }

            public void DrawString(double x, double y, string s, IStyle style, DisplaySide side)
            {
            }
        }
    }
}
