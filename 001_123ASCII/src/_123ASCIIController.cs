using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace _123ASCII
{
    /// <summary>
    /// The loaded coordinate file: its rows, split into cells by a PatternColumnFormat, which rows
    /// are comments, and (after the mask) the points and their connection lines.
    /// </summary>
    public class _123ASCIIController
    {
        private string[] rows = new string[0];
        private List<List<string>> table = new List<List<string>>();
        private List<bool> commentMask = new List<bool>();

        /// <summary>Raised (on the formatting thread) when FormatSourceFile is done.</summary>
        public event Action FormattingFinishedEvent;

        public bool FileFormatted { get; private set; }

        public LineData LineData { get; private set; }

        /// <summary>Reads the file and remembers it as the last one used; returns its text.</summary>
        public string LoadNewSourceFile(string file)
        {
            string text = File.ReadAllText(file);
            rows = text.Replace("\r\n", "\n").Split('\n');
            if (rows.Length > 0 && rows[rows.Length - 1] == "")
                rows = rows.Take(rows.Length - 1).ToArray();
            FileFormatted = false;
            FileHandler.Instance.SetLastUsedInputFile(file);
            return text;
        }

        private static bool IsComment(string row, string[] comments)
        {
            string trimmed = row.Trim();
            return trimmed.Length == 0 || comments.Any(c => trimmed.StartsWith(c, StringComparison.Ordinal));
        }

        private static string[] SplitComments(string comment) =>
            (comment ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>The first row that is neither empty nor a comment; null when there is none.</summary>
        public string FindFirstValidRow(string comment)
        {
            var comments = SplitComments(comment);
            return rows.FirstOrDefault(r => !IsComment(r, comments));
        }

        /// <summary>
        /// Splits every row into cells; empty rows and rows starting with a comment character are
        /// comments (kept whole as one cell).
        /// </summary>
        public void FormatSourceFile(PatternColumnFormat format)
        {
            var comments = SplitComments(format.Comment);
            var newTable = new List<List<string>>();
            var newMask = new List<bool>();
            foreach (string row in rows)
            {
                bool comment = IsComment(row, comments);
                newMask.Add(comment);
                newTable.Add(comment ? new List<string> { row } : Split(row, format));
            }
            table = newTable;
            commentMask = newMask;
            FileFormatted = true;
            FormattingFinishedEvent?.Invoke();
        }

        private static List<string> Split(string row, PatternColumnFormat format)
        {
            var cells = new List<string>();
            switch (format.Divider)
            {
                case ColumnDivider.CustomFormat:
                    // the widths of the columns, one after the other; the last column takes the rest
                    int position = 0;
                    foreach (string width in format.DividerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (position >= row.Length)
                            break;
                        int length = Math.Min(int.Parse(width), row.Length - position);
                        cells.Add(row.Substring(position, length).Trim());
                        position += length;
                    }
                    if (position < row.Length)
                        cells.Add(row.Substring(position).Trim());
                    break;
                case ColumnDivider.CustomCharacter:
                    cells.AddRange(row.Split(format.DividerText[0]).Select(c => c.Trim()));
                    break;
                default:
                    cells.AddRange(row.Split(new[] { ' ', '\t' }));
                    break;
            }
            if (format.RemoveEmptyCells || format.Divider == ColumnDivider.BlankSpace)
                cells.RemoveAll(c => c.Length == 0);
            return cells;
        }

        public List<List<string>> GetTable() => table;

        /// <summary>One entry per table row: true for a comment row.</summary>
        public List<bool> GetCommentMask() => commentMask;

        /// <summary>Puts a running point number (from start) before the cells of each point row.</summary>
        public void AddRowNumbering(int start)
        {
            for (int i = 0; i < table.Count; i++)
                if (!commentMask[i])
                    table[i].Insert(0, (start++).ToString());
        }

        /// <summary>
        /// For each column with decimal places set: a cell of digits without a decimal point gets one
        /// before its last places digits ("123456" with 3: "123.456").
        /// </summary>
        public void InsertDecimalPoints(int[] decimalPlaces)
        {
            for (int i = 0; i < table.Count; i++)
            {
                if (commentMask[i])
                    continue;
                var cells = table[i];
                for (int c = 0; c < cells.Count && c < decimalPlaces.Length; c++)
                {
                    string cell = cells[c];
                    int places = decimalPlaces[c];
                    if (places <= 0 || cell.Contains('.'))
                        continue;
                    string sign = cell.StartsWith("-") ? "-" : "";
                    string digits = cell.Substring(sign.Length);
                    if (digits.Length == 0 || !digits.All(char.IsDigit))
                        continue;
                    digits = digits.PadLeft(places + 1, '0');
                    cells[c] = sign + digits.Substring(0, digits.Length - places) + "." + digits.Substring(digits.Length - places);
                }
            }
        }

        /// <summary>The most cells in a point row.</summary>
        internal int ColumnCount => table.Where((r, i) => !commentMask[i]).Select(r => r.Count).DefaultIfEmpty(0).Max();

        /// <summary>The points of the rows and their connection lines, after the mask.</summary>
        internal void CreateLineData(MaskController mask)
        {
            var data = new LineData();
            for (int i = 0; i < table.Count; i++)
            {
                if (commentMask[i])
                    continue;
                var cells = table[i];
                double z;
                if (mask.ZCoordinate < 0 || mask.ZCoordinate >= cells.Count ||
                    !double.TryParse(cells[mask.ZCoordinate], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z))
                    z = 0.0;
                data.Points[i] = new LinePoint(double.Parse(cells[mask.XCoordinate], CultureInfo.InvariantCulture),
                    double.Parse(cells[mask.YCoordinate], CultureInfo.InvariantCulture), z);
            }

            var settings = mask.LineConnectionSettings;
            if (settings.IsLineConnectionUsed)
            {
                // the connection column names the point (by the point name column) the row's point
                // is connected to; the block of the row's point is turned along that line
                var rowOfName = new Dictionary<string, int>();
                foreach (int i in data.Points.Keys)
                    if (table[i].Count > settings.PointNameColumnIndex)
                        rowOfName[table[i][settings.PointNameColumnIndex]] = i;
                foreach (int i in data.Points.Keys.ToList())
                {
                    var cells = table[i];
                    int other;
                    if (cells.Count <= settings.ConnectionPointColumnIndex || !rowOfName.TryGetValue(cells[settings.ConnectionPointColumnIndex], out other) || other == i)
                        continue;
                    data.Lines.Add(new ConnectionLine
                    {
                        Point1Index = i,
                        Point2Index = other,
                        GroupName = mask.GetGroupName(cells),
                        BlockInsertionPointIndex = i,
                        Direction = BlockDirection.Forward,
                    });
                }
            }
            LineData = data;
        }
    }

    public class LinePoint
    {
        public readonly double X, Y, Z;

        public LinePoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>A connection line between the points of two rows.</summary>
    public class ConnectionLine
    {
        public int Point1Index;
        public int Point2Index;
        public string GroupName;
        /// <summary>The row whose block is turned along the line; -1: none.</summary>
        public int BlockInsertionPointIndex = -1;
        public BlockDirection Direction;
    }

    /// <summary>The points by table row and the lines connecting them.</summary>
    public class LineData
    {
        internal readonly Dictionary<int, LinePoint> Points = new Dictionary<int, LinePoint>();
        internal readonly List<ConnectionLine> Lines = new List<ConnectionLine>();

        public LinePoint this[int row] => Points[row];

        public List<ConnectionLine> GetAllLines() => Lines;

        public bool IsPointUsedInLine(int row) => Lines.Any(l => l.Point1Index == row || l.Point2Index == row);
    }
}
