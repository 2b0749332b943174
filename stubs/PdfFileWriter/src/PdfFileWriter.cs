// Stand-in for the PdfFileWriter library (namespace PdfFileWriter), which the package registry does
// not serve. Written from how 027_Profiler's PDFExporter calls it; it hands the work on to PDFsharp
// 6.2.4: a document of pages in a paper size and a unit of measure, lines with a width and a dash
// pattern, and text in a font, placed with the origin at the bottom left of the page as the callers
// expect.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace PdfFileWriter
{
    /// <summary> The paper sizes the callers use. </summary>
    public enum PaperType
    {
        A3
    }

    /// <summary> The units the callers use. </summary>
    public enum UnitOfMeasure
    {
        mm
    }

    public class PdfDocument
    {
        readonly string fileName;
        internal readonly PdfSharp.Pdf.PdfDocument Document = new PdfSharp.Pdf.PdfDocument();
        internal readonly List<PdfContents> Contents = new List<PdfContents>();
        /// <summary> Points per user unit. </summary>
        internal readonly double Scale;
        internal readonly double PageWidth;
        internal readonly double PageHeight;

        public PdfDocument(PaperType paper, bool landscape, UnitOfMeasure unit, string fileName)
        {
            this.fileName = fileName;
            // mm, the only unit; A3 (297 x 420 mm), the only paper size
            Scale = 72.0 / 25.4;
            double w = 297 * Scale, h = 420 * Scale;
            PageWidth = landscape ? h : w;
            PageHeight = landscape ? w : h;
            FontResolver.Install();
        }

        /// <summary> Writes the document to its file. </summary>
        public void CreateFile()
        {
            foreach (PdfContents c in Contents)
            {
                c.Graphics.Dispose();
            }
            Contents.Clear();
            Document.Save(fileName);
        }
    }

    public class PdfPage
    {
        internal readonly PdfDocument Document;
        internal readonly PdfSharp.Pdf.PdfPage Page;

        public PdfPage(PdfDocument document)
        {
            Document = document;
            Page = document.Document.AddPage();
            Page.Width = XUnit.FromPoint(document.PageWidth);
            Page.Height = XUnit.FromPoint(document.PageHeight);
        }
    }

    public class PdfFont
    {
        readonly PdfDocument document;
        readonly string family;
        readonly XFontStyleEx style;

        public PdfFont(PdfDocument document, string fontFamilyName, System.Drawing.FontStyle fontStyle, bool embed)
        {
            this.document = document;
            family = fontFamilyName;
            style = (fontStyle & System.Drawing.FontStyle.Bold) != 0
                ? ((fontStyle & System.Drawing.FontStyle.Italic) != 0 ? XFontStyleEx.BoldItalic : XFontStyleEx.Bold)
                : ((fontStyle & System.Drawing.FontStyle.Italic) != 0 ? XFontStyleEx.Italic : XFontStyleEx.Regular);
        }

        internal XFont Get(double fontSize)
        {
            return new XFont(family, fontSize, style);
        }

        /// <summary> Width of the text at the font size (points), in user units. </summary>
        public double TextWidth(double fontSize, string text)
        {
            using (XGraphics g = XGraphics.CreateMeasureContext(new XSize(document.PageWidth, document.PageHeight), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                return g.MeasureString(text, Get(fontSize)).Width / document.Scale;
            }
        }
    }

    public class PdfContents
    {
        readonly PdfDocument document;
        internal readonly XGraphics Graphics;
        double lineWidth = 1;
        double[] dashPattern;

        public PdfContents(PdfPage page)
        {
            document = page.Document;
            Graphics = XGraphics.FromPdfPage(page.Page);
            document.Contents.Add(this);
        }

        public void SetLineWidth(double width)
        {
            lineWidth = width;
        }

        /// <summary> Dash lengths in user units; an empty array draws solid lines. </summary>
        public void SetDashLine(double[] dashArray, double dashPhase)
        {
            dashPattern = dashArray == null || dashArray.Length == 0 ? null : (double[])dashArray.Clone();
        }

        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            DrawLine(x1, y1, x2, y2, lineWidth);
        }

        public void DrawLine(double x1, double y1, double x2, double y2, double width)
        {
            double w = Math.Max(width * document.Scale, 0.01);
            XPen pen = new XPen(XColors.Black, w);
            if (dashPattern != null)
            {
                double[] pattern = new double[dashPattern.Length];
                for (int i = 0; i < pattern.Length; ++i)
                {
                    // PDFsharp counts dashes in multiples of the pen width.
                    pattern[i] = dashPattern[i] * document.Scale / w;
                }
                pen.DashPattern = pattern;
            }
            Graphics.DrawLine(pen, X(x1), Y(y1), X(x2), Y(y2));
        }

        /// <summary> Text with its base line starting at (x, y). </summary>
        public void DrawText(PdfFont font, double fontSize, double x, double y, string text)
        {
            Graphics.DrawString(text, font.Get(fontSize), XBrushes.Black, X(x), Y(y), XStringFormats.BaseLineLeft);
        }

        double X(double x)
        {
            return x * document.Scale;
        }

        double Y(double y)
        {
            return document.PageHeight - y * document.Scale;
        }
    }

    /// <summary>
    /// Finds font files for PDFsharp: a file of the family's name in the system's font folders,
    /// else the first sans font found there, else the font PDFsharp ships.
    /// </summary>
    class FontResolver : IFontResolver
    {
        static readonly string[] Fallbacks = { "arial", "liberationsans-regular", "dejavusans" };

        internal static void Install()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(familyName.ToLowerInvariant().Replace(" ", ""));
        }

        public byte[] GetFont(string faceName)
        {
            string file = FindFile(faceName);
            foreach (string f in Fallbacks)
            {
                file = file ?? FindFile(f);
            }
            return file != null ? File.ReadAllBytes(file) : PdfSharp.WPFonts.FontDataHelper.SegoeWP;
        }

        static string FindFile(string name)
        {
            string[] folders = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" };
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string file in Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }
    }
}
