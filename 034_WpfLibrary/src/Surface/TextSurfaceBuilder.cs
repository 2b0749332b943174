/*
 * Holds the settings that TextSurface.Create reads, behind chainable setters that each return the
 * same builder. It starts from defaults such as centred alignment, Z as up and both sides shown,
 * and no setter checks its argument.
 */
using System.Windows;
using System.Windows.Media;

using MyUtilities.Geometry;

namespace WpfLibrary.Surface
{
    public class TextSurfaceBuilder
    {
        public string Text { get; private set; } = "[no text]";
        public FontFamily Font { get; private set; } = new FontFamily("Arial");
        /// <summary>
        /// TextSurface uses this value both as the font size and as the base of its layout
        /// rectangle, so it sets the panel's size in world units.
        /// </summary>
        public double TextHeight { get; private set; } = 1.2;
        /// <summary>
        /// Top and bottom padding add to the layout height that TextSurface arranges, and the
        /// padding is also set on the TextBlock itself.
        /// </summary>
        public Thickness Padding { get; private set; } = new Thickness(0);
        public Brush TextBrush { get; private set; } = Brushes.Black;
        public Brush BackgroundBrush { get; private set; } = Brushes.Transparent;

        /// <summary>
        /// Points from the bottom of the text to its top; TextSurface derives the horizontal axis
        /// from it.
        /// </summary>
        public Vector3d UpDirection { get; private set; } = Vector3d.ZAxis;

        public Point3d Origin { get => origin; private set => origin = value; }
        Point3d origin = new Point3d();

        /// <summary>
        /// Tells which point of the panel sits at Origin, e.g. MiddleCenter puts the panel's centre
        /// there.
        /// </summary>
        public Alignment OriginAlignment { get; private set; } = Alignment.MiddleCenter;
        /// <summary>
        /// Applied to the TextBlock's own alignment, separately from where the panel is placed.
        /// </summary>
        public Alignment TextAlignment { get; private set; } = Alignment.MiddleCenter;

        public bool ShowBothSides { get; private set; } = true;
        /// <summary>
        /// Has an effect only when ShowBothSides is true.
        /// </summary>
        public bool FlipBackText { get; private set; } = true;

        public TextSurfaceBuilder SetText(string text) { Text = text;  return this; }
        public TextSurfaceBuilder SetFont(FontFamily font) { Font = font;  return this; }
        public TextSurfaceBuilder SetTextHeight(double height) { TextHeight = height;  return this; }
        public TextSurfaceBuilder SetPadding(Thickness t) { Padding = t;  return this; }
        public TextSurfaceBuilder SetPadding(double p) { Padding = new Thickness(p);  return this; }
        public TextSurfaceBuilder SetTextBrush(Brush b) { TextBrush = b;  return this; }
        /// <summary>
        /// Wraps the colour in a new SolidColorBrush and passes it to SetTextBrush.
        /// </summary>
        public TextSurfaceBuilder SetTextColor(Color c) { return SetTextBrush(new SolidColorBrush(c)); }
        public TextSurfaceBuilder SetBackgroundBrush(Brush b) { BackgroundBrush = b;  return this; }
        public TextSurfaceBuilder SetBackgroundColor(Color c) { return SetBackgroundBrush(new SolidColorBrush(c)); }
        public TextSurfaceBuilder SetUpDirection(Vector3d up) { UpDirection = up;  return this; }
        public TextSurfaceBuilder SetOrigin(Point3d p) { Origin = p;  return this; }
        public TextSurfaceBuilder SetTextAlignment(Alignment a) { TextAlignment = a;  return this; }
        public TextSurfaceBuilder SetOriginAlignment(Alignment o) { OriginAlignment = o; return this; }
        public TextSurfaceBuilder SetShowBothSides(bool b) { ShowBothSides = b;  return this; }
        public TextSurfaceBuilder SetFlipBackText(bool b) { FlipBackText = b;  return this; }

    }
}
