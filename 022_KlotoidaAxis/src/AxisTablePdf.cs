using System.Globalization;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Entity = AxisCad.Entity;

namespace Klotoida.Axis
{
    /// <summary>
    /// The axis table ("Achsliste") as a PDF: one row per element and one for the axis' end, with
    /// station, element, length, radius or clothoid parameter and the start point. The cells get
    /// dashed borders (CustomCellPdf) and the table a frame (TopBottomTableBorderMaker).
    /// </summary>
    static class AxisTablePdf
    {
        static readonly string[] Header = { "Nr.", "Station", "Element", "Länge", "R / A", "X", "Y" };

        public static void Write(AxisModel axis, string fileName)
        {
            var document = new Document(PageSize.A4, 36, 36, 36, 36);
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Paragraph("Achse: " + axis.Name, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 12)));
                document.Add(new Paragraph(" "));

                var table = new PdfPTable(Header.Length) { WidthPercentage = 100 };
                table.TableEvent = new TopBottomTableBorderMaker(BaseColor.Black, 1f);
                var font = FontFactory.GetFont(FontFactory.HELVETICA, 9);
                foreach (var title in Header)
                    Add(table, title, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 9));
                table.HeaderRows = 1;

                double station = axis.StartStation;
                for (int i = 0; i <= axis.Entities.Count; i++)
                {
                    Entity e = i < axis.Entities.Count ? axis.Entities[i] : null;
                    var point = e != null ? AxisModel.StartOf(e) : AxisModel.EndOf(axis.Entities[i - 1]);
                    Add(table, (i + 1).ToString(), font);
                    Add(table, Number(station), font);
                    Add(table, e == null ? "Ende" : Name(e), font);
                    Add(table, e == null ? "" : Number(AxisModel.LengthOf(e)), font);
                    Add(table, e == null ? "" : Parameter(e), font);
                    Add(table, Number(point.X), font);
                    Add(table, Number(point.Y), font);
                    if (e != null)
                        station += AxisModel.LengthOf(e);
                }
                document.Add(table);
                document.Close();
            }
        }

        static void Add(PdfPTable table, string text, Font font)
        {
            var cell = new PdfPCell(new Phrase(text, font)) { Border = Rectangle.NO_BORDER, Padding = 4 };
            cell.CellEvent = new CustomCellPdf(1);
            table.AddCell(cell);
        }

        static string Number(double value) => value.ToString("0.000", CultureInfo.InvariantCulture);

        static string Name(Entity e)
        {
            switch (e)
            {
                case LineEntity _: return "Gerade";
                case CircleEntity _: return "Bogen";
                case ClothoideEntity _: return "Klothoide";
                default: return "Ei-Klothoide";
            }
        }

        static string Parameter(Entity e)
        {
            switch (e)
            {
                case CircleEntity c: return "R = " + Number(c.circle.Radius);
                case ClothoideEntity k: return "A = " + Number(k.clothoide.A);
                case EggClothoideEntity g: return "A = " + Number(g.eggClothoide.A);
                default: return "";
            }
        }
    }
}
