/*
 * Builds a PositionsManager from a fixed-width text file in which the first two characters of each
 * line give the record type. Header records fill project fields. Record 11 declares groups and
 * subgroups, which are kept in a dictionary so that later lines can find them. Record 21 creates
 * positions under those nodes. Records 22, 23, 25 and 26 then fill in the most recent position, or
 * the most recent segment. Parsing relies on the order of lines, tracked through currentSegment
 * and currentData, and ends with CheckAndFixStructure on the result.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Inventory.Positions;
using MyExceptions;

namespace CadPlugin.PositionMaker.Models.Importing
{
    /*
          Satzart Bedeutung
          T1..T9 Texte zum LV
          00 LV-Kurzbez.
          01 Leistungsbereich/Auftragnehmer-Begriff
          02 LV-Ausgabenummer
          03 Vergabeeinheit/Projekt
          04 Auftragnehmer
          05 Auftraggeber
          06 Sparte
          07 Notiz
          08 Datum + Kalkulationsart
          09 Vorbemerkungen
          10 Reserviert
          11 Oz.: Leistungsposition/Liedposition/B(X)-LG
          12 Stichwort (Wichtung)
          13 Langtext 1 (Fließtext)
          14 Weiterdeutungen (Fließtext)
  
          21 Oz.: Regiestelle
          22 NP + AEP
          23 sonstige Ansätze
          24 Wichtung
          25 Kurztext
          26 Langtext 2 (enge Grafik, z.B. Tabellen)
          27 Langtext 3 (freie Grafik, z.B. CAD-Bilder)
          28 Bildname (für Satzart 27)
          29 Reserviert
          30 Kalkulationszusätze
          31 Reserviert
          41 Mengenkorrektur (nachtr. Änderung)
          42 Preiskorrektur (Nachtrag)
          43 Streichung
          46 Mengenermittlung
  */
    class D8X
    {
        public static PositionsManager LoadFromFile(string fileName)
        {
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs, Encoding.GetEncoding("iso-8859-1")))
            {
                var mgr = new PositionsManager();

                int lineIndex = 0;
                // These two fields hold parse state: the node that title and text lines attach to,
                // and the position that price and text lines attach to.
                SegmentNode currentSegment = null;
                SegmentData currentData = null;
                // Keys are the group id alone, or the group id joined to the subgroup id, for
                // example "02" and "0203".
                Dictionary<string, SegmentNode> segments = new Dictionary<string, SegmentNode>();

                while (!sr.EndOfStream)
                {
                    var s = sr.ReadLine();
                    // Each line goes through the character replacement before its columns are
                    // read.
                    s = FixEncodingIssues(s);
                    lineIndex++;
                    // Lines of fewer than 2 characters have no record code and are skipped; codes
                    // missing from the switch are ignored.
                    if (s.Length < 2)
                        continue;

                    var code = s.Substring(0, 2);
                    switch (code)
                    {
                        case "T1":
                            // Each T1 line adds 72 characters from column 2 plus a line break, so
                            // it must be at least 74 characters long or Substring throws.
                            mgr.ProjectDescription += s.Substring(2, 72) + "\r\n";
                            break;
                        case "T9":
                            mgr.ProjectDescription += "\r\n";
                            break;
                        case "01":
                            {
                                var val = s.Substring(2, 40).Trim();
                                val = val.Trim();
                                mgr.ServiceInfo = val;
                                DateTime dt;
                                var dtStr = s.Substring(42, 8);
                                // The date is read from the 8 columns at offset 42 as a
                                // two-digit-year date in the current culture; if it does not
                                // parse, ProjectDate keeps its previous value.
                                if(DateTime.TryParseExact(dtStr, "dd.MM.yy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt))
                                    mgr.ProjectDate = dt;
                            }
                            break;
                        case "02":
                            {
                                var val = s.Substring(2, 72).TrimEnd();
                                val = val.Trim();
                                mgr.ProjectName = val;
                            }
                            break;
                        case "03":
                            {
                                var val = s.Substring(2, 72).TrimEnd();
                                val = val.Trim();
                                mgr.PurchaserName = val;
                            }
                            break;
                        case "04":
                            {
                                var val = s.Substring(2, 72).TrimEnd();
                                val = val.Trim();
                                mgr.PurchaserName = val;
                            }
                            break;
                        case "08":
                            {
                                // The currency is taken from the 6 columns after the record code.
                                var val = s.Substring(2, 6).Trim();
                                val = val.Trim();
                                mgr.Currency = val;
                            }
                            break;
                        case "11":
                            {
                                // Short lines are padded with 4 spaces so the 4-character id read
                                // below always fits. For example, "1101" becomes "1101    ",
                                // giving group "01" and an empty subgroup. "110203" gives group
                                // "02" and subgroup "03".
                                var texty = s.Length > 6 ? s : s + "    ";
                                var ozStr = texty.Substring(2, 4);
                                var ozGrup = ozStr.Substring(0, 2).Trim();
                                var ozTeil = ozStr.Substring(2, 2).Trim();

                                if(string.IsNullOrEmpty(ozGrup))
                                    throw new D8xFormatException(string.Format("Group id (code 11) can not be empty! Line index: {0}", lineIndex));

                                SegmentNode segment = null;

                                // A repeated group id reuses the existing node, so title lines
                                // that follow append to that node.
                                if (!segments.ContainsKey(ozGrup))
                                {
                                    segment = new SegmentNode(ozGrup, null);
                                    segments.Add(ozGrup, segment);
                                    mgr.AddSegment(segment);
                                }
                                segment = segments[ozGrup];
                                currentSegment = segment;
                                // With a subgroup part, the subgroup node under the group becomes
                                // current instead of the group.
                                if (!string.IsNullOrEmpty(ozTeil))
                                {
                                    var totalId = ozGrup + ozTeil;
                                    SegmentNode nextLevel = null;
                                    if (!segments.ContainsKey(totalId))
                                    {
                                        nextLevel = new SegmentNode(ozTeil, segment);
                                        segment.AddChild(nextLevel);
                                        segments.Add(totalId, nextLevel);
                                    }
                                    nextLevel = segments[totalId];
                                    currentSegment = nextLevel;
                                }
                                // Clearing the position makes the 26 text lines that follow go to
                                // this segment's description.
                                currentData = null;

                                break;
                            }

                        case "12":
                            // A title line before any 11 record throws, because there is no
                            // segment to receive it.
                            if(currentSegment == null)
                                throw new MyExceptions.NullReferenceException(null, null);
                            var textx = s.Substring(2, 72).TrimEnd();

                            // Consecutive title lines are joined with a single space.
                            currentSegment.Title = currentSegment.Title + (currentSegment.Title == "" ? "" : " ") + textx;
                            break;
                        case "21":
                            {
                                // Padding to at least 11 characters keeps the 8-character
                                // reference read below in range. That reference holds a
                                // 2-character group, a 2-character subgroup and a 4-character
                                // index.
                                var text = s.Length > 10 ? s : s + "          ";
                                var bezeichnung = text.Substring(2, 8);
                                var ozGrup = bezeichnung.Substring(0, 2).Trim();
                                var ozTeil = bezeichnung.Substring(2, 2).Trim();
                                var ozIndPos = bezeichnung.Substring(4, 4).Trim();

                                if (string.IsNullOrEmpty(ozGrup))
                                    throw new D8xFormatException(string.Format("Group id (code 11) can not be empty! Line index: {0}", lineIndex));

                                // With an index part, the position sits under a subgroup (level
                                // 3); without one, it sits directly under the group.
                                var level = string.IsNullOrEmpty(ozIndPos) ? 2 : 3;
                     
                                SegmentNode seg = null;
                                // A position of no parent: the price, title and text records of a
                                // dropped position go to it, not to the previous position.
                                currentData = new SegmentData(ozTeil, null);
                                // This continue exits the switch and the current loop pass. A
                                // position whose group was never declared is dropped silently,
                                // with its records.
                                if(!segments.ContainsKey(ozGrup))
                                    continue;
                                seg = segments[ozGrup];
                                currentSegment = seg;
                                var para = seg;

                                if(level > 2)
                                {
                                    var totalId = ozGrup + ozTeil;
                                    SegmentNode nextLevel = null;
                                    // An undeclared subgroup drops a level-3 position in the same
                                    // way.
                                    if (!segments.ContainsKey(totalId))
                                        continue;
                                    nextLevel = segments[totalId];
                                    currentSegment = nextLevel;
                                    para = nextLevel;
                                }
                                // At level 3 the index part is the position id; at level 2 the
                                // subgroup part is.
                                var cpos = new SegmentData(level > 2 ? ozIndPos : ozTeil, para);
                                para.AddChild(cpos);

                                // This read needs a line of at least 43 characters, since the
                                // padding above only ensures 11. The 20 columns at offset 23 hold
                                // an 11-character quantity in thousandths, followed by the unit.
                                // For example, "2500" gives 2.5. A quantity that is not an integer
                                // leaves Quantity unset.
                                var textsatzst = s.Substring(23, 20);
                                var paragraphUnit = textsatzst.Substring(11).Trim();
                                var paragraphQuantity = textsatzst.Substring(0, 11).Trim();
                                int quantity;
                                if (Int32.TryParse(paragraphQuantity, out quantity))
                                    cpos.Quantity = quantity / 1000.0;
                                cpos.UnitOfMeasurement = paragraphUnit;

                                currentData = cpos;
                            }
                            break;
                        case "22":
                        case "23":
                            if(currentData == null)
                                throw new D8xFormatException(string.Format("Prices row belong to no positions! At line {0}", lineIndex));
                            // The price comes from columns 12 to 22 in hundredths ("12345" gives
                            // 123.45). Failing that, it comes from columns 24 to 35 in tenths. If
                            // neither parses, the price is 0. Each 22 or 23 line overwrites the
                            // previous price of the same position.
                            var pr = s.Substring(12, 11).Trim();
                            var pr2 = s.Substring(24, 12).Trim();
                            int value;
                            double valueD = 0;
                            if (Int32.TryParse(pr, out value))
                                valueD = value / 100.0;
                            else if (Int32.TryParse(pr2, out value))
                                valueD = value / 10.0;
                            currentData.UnitPrice = valueD;

                            break;
                        case "25":
                            if(currentData == null)
                                throw new D8xFormatException(string.Format("No current segment data found! At line {0}", lineIndex));
                            // Record 25 replaces the title instead of appending to it.
                            var text2 = s.Substring(2, 72).TrimEnd();

                            currentData.Title = text2;

                            break;
                        case "26":
                            // Long text goes to the current position if there is one, else to the
                            // current segment, else nowhere.
                            var text3 = s.Substring(2, 72).TrimEnd();
                            if (currentData != null)
                                currentData.Description += text3 + "\r\n";
                            else if (currentSegment != null)
                                currentSegment.Description += text3 + "\r\n";
                            break;
                    }
                }

                // This runs once, after every line has been read.
                mgr.CheckAndFixStructure();

                return mgr;
            }
        }

        /// <summary>
        /// Replaces each character whose numeric value is a key of the table with the letter mapped
        /// to it. The table is rebuilt on every call, that is once per line read.
        /// </summary>
        private static string FixEncodingIssues(string s)
        {
            var problematicChars = new Dictionary<int, char>()
            {
                { 132, 'ä' },
                { 148, 'ö' },
                { 129, 'ü' },
                { 225, 'ß' },
                { 142, 'Ä' },
                { 153, 'Ö' },
                { 154, 'Ü' }
            };
            var ch = s.ToArray();
            for (int i = 0; i < ch.Length; i++)
            {
                char c = ch[i];
                if (problematicChars.ContainsKey(c))
                    ch[i] = problematicChars[c];
            }
            return new String( ch );
        }
    }
}
