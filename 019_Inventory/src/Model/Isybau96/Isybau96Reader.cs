/*
 * Parses the fixed-column text rows of an Isybau96 file into pipe and shaft items, each built from
 * up to three numbered records that share a name. GetItems reads the first two characters of every
 * row and passes the row to LoadPipePart or LoadShaftPart. Each of these looks up or creates the
 * item by name in a dictionary for its kind, then stores the record whose number is in column 3.
 * Records for one name may be spread over any rows, and a later record with the same number
 * replaces the earlier one. After all rows are read, CheckDiameters fills in missing shaft sizes,
 * and the items are returned in order of first appearance, or null when a row fails to parse.
 */
using Inventory.Model.Isybau96.IsybauItems;
using Isybau2015;
using System;
using System.Collections.Generic;

namespace Inventory.Model.Isybau96
{
    class Isybau96Reader
    {
        /// <summary>
        /// Returns null rather than a partial list when a handled exception occurs; an empty array
        /// gives an empty list. Only rows starting with KH or KS (in any case) add to the result;
        /// empty rows and all other rows are skipped.
        /// </summary>
        public static List<Isybau96Item> GetItems(string[] rows)
        {
            MyLog.MyTraceSource.Information($"Started parsing Isybau96 file");

            // Keyed by the trimmed name. Pipes and shafts use separate dictionaries, so a pipe and
            // a shaft may share a name without clashing.
            var pipesData = new Dictionary<string, Isybau96Pipe>();
            var shaftsData = new Dictionary<string, Isybau96Shaft>();
            var items = new List<Isybau96Item>();
            for (int iRow = 0; iRow < rows.Length; iRow++)
            {
                try
                {
                    var row = rows[iRow];
                    if (string.IsNullOrEmpty(row))
                        continue;

                    // A non-empty row shorter than two characters throws
                    // ArgumentOutOfRangeException, which the catch below handles like a parse error.
                    var typeLabel = row.Substring(0, 2).ToUpper();
                    switch (typeLabel)
                    {
                        case "KH":
                            {
                                LoadPipePart(items, pipesData, iRow, row);
                                break;
                            }
                        case "KS":
                            {
                                LoadShaftPart(items, shaftsData, iRow, row);
                                break;
                            }
                        default:
                            continue;
                    }
                }
                catch (Exception ex) when (ex is MyExceptions.Exception || ex is ArgumentOutOfRangeException || ex is IndexOutOfRangeException)
                {
                    MyLog.MyTraceSource.Error($"Error while parsing Isybau96 file, on line {iRow}.\n{ex.Message}");
                    // The list is cleared and then dropped, so the caller gets null instead of
                    // items from the rows read so far.
                    items.Clear();
                    items = null;
                    break;
                }
            }

            // Changes the shaft objects that are already in items, so the defaults reach the
            // caller through the returned list.
            CheckDiameters(shaftsData.Values);

            // The dictionaries are used only for lookup while parsing; the item objects stay
            // reachable through items.
            pipesData.Clear();
            shaftsData.Clear();

            MyLog.MyTraceSource.Information($"Finished parsing Isybau96 file");
            return items;
        }

        /// <summary>
        /// Gives every shaft a record 2 whose structure and cover sizes are usable, because the
        /// converter takes AufbauBreite as the shaft diameter for placing pipe ends.
        /// </summary>
        private static void CheckDiameters(IEnumerable<Isybau96Shaft> shafts)
        {
            var diameter = 1.0;
            var cover = 0.6;

            foreach (var item in shafts)
            {
                // A shaft without record 2 gets an empty one carrying its name. Its SmpZ stays 0
                // and its sizes start at -1, which the next check then replaces.
                if (item.Shaft2 == null)
                    item.Shaft2 = new Isybau96Shaft2() { Name = item.Name };

                // The threshold catches both the -1 left by an unparsed width and a parsed zero.
                // For example, a blank width of -1 becomes an Aufbau of 1.0 x 1.0 and a cover of
                // 0.6 x 0.6. Only AufbauBreite is tested, and when it triggers, any cover sizes
                // that were parsed are overwritten too.
                if (item.Shaft2.AufbauBreite < 0.0001)
                {
                    item.Shaft2.AufbauBreite = diameter;
                    item.Shaft2.AufbauLaenge = diameter;
                    item.Shaft2.DeckelBreite = cover;
                    item.Shaft2.DeckelLaenge = cover;
                }
            }
        }

        private static void LoadPipePart(List<Isybau96Item> allItems, Dictionary<string, Isybau96Pipe> pipes, int rowIndex, string row)
        {
            // Columns 4-13 hold the name. A row shorter than 14 characters throws here, which
            // aborts the parse.
            var pipeName = row.Substring(4, 10).Trim();

            // The item is created and added to the output list on the first row that names it,
            // even if that row's record number turns out to be invalid.
            if (!pipes.ContainsKey(pipeName))
            {
                var newOne = new Isybau96Pipe();
                allItems.Add(newOne);
                pipes.Add(pipeName, newOne);
            }
            var pipe = pipes[pipeName];

            // Column 3 holds the record number; only 1, 2 and 3 are handled.
            switch (row[3])
            {
                case '1':
                    {
                        var pipePart1 = new Isybau96Pipe1();
                        pipePart1.StartShaft = row.Substring(24, 10).Trim();
                        pipePart1.EndShaft = row.Substring(34, 10).Trim();

                        // These fields are optional. A value that fails to parse keeps the -1
                        // default, which the converter reads as absent. Horizontal diameter is in
                        // columns 64-67 and vertical in 68-71.
                        Int32 intVal;
                        var digit = row.Substring(64, 4);
                        if (Int32.TryParse(digit, out intVal))
                            pipePart1.DiameterHorizontalMM = intVal;
                        digit = row.Substring(68, 4);
                        if (Int32.TryParse(digit, out intVal))
                            pipePart1.DiameterVerticalMM = intVal;

                        // Column 63 is a one-digit profile code, and only 0-4 are accepted; for
                        // example, '3' becomes 3, while a blank keeps -1.
                        var profilArt = row[63];
                        if (profilArt >= '0' && profilArt <= '4')
                            pipePart1.ProfilArt = profilArt - '0';

                        double hVal;
                        // Start height is in columns 44-51 and end height in 52-59. An unparsed
                        // height keeps its default of 0.
                        var digitHeight = row.Substring(44, 8);
                        if (DoubleHelper.TryParseDoubleInvariant(digitHeight, out hVal))
                            pipePart1.StartHeight = hVal;

                        digitHeight = row.Substring(52, 8);
                        if (DoubleHelper.TryParseDoubleInvariant(digitHeight, out hVal))
                            pipePart1.EndHeight = hVal;

                        pipePart1.Name = pipeName;
                        if (pipe.Pipe1 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 1 for pipe {pipeName}");
                        pipe.Pipe1 = pipePart1;
                    }
                    break;
                case '2':
                    {
                        var pipePart2 = new Isybau96Pipe2();

                        // Column 14 holds the status; only the digits 0-7 are kept.
                        var status = row[14];
                        if (status >= '0' && status <= '7')
                            pipePart2.Status = status - '0';

                        // Columns 15-16, upper-cased, are kept only if the G101 reference table
                        // returns a value for them; an unknown code is logged and skipped.
                        var entwassersystem = row.Substring(15, 2).Trim().ToUpper();
                        if (!string.IsNullOrEmpty(entwassersystem))
                        {
                            if (Isybau2015.ReferenceTables.G.G101.Instance.GetValue(entwassersystem) != null)
                                pipePart2.EntwaesserungsArt = entwassersystem;
                            else
                                MyLog.MyTraceSource.Warning($"Loading Isybau96 Entwaesserungsart. Value <{entwassersystem}> is not allowed. Skipping...");
                        }

                        // Columns 21-23 are checked against the G102 table. Unlike the drainage
                        // code, an unknown material is dropped without a warning.
                        var material = row.Substring(21, 3).Trim().ToUpper();
                        if (Isybau2015.ReferenceTables.G.G102.Instance.GetValue(material) != null)
                            pipePart2.Material = material;

                        pipePart2.Name = pipeName;
                        if (pipe.Pipe2 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 2 for pipe {pipeName}");
                        pipe.Pipe2 = pipePart2;
                    }
                    break;
                case '3':
                    {
                        // No fields are read from record 3; it only records that the record is
                        // present.
                        var pipePart3 = new Isybau96Pipe3();
                        pipePart3.Name = pipeName;
                        if (pipe.Pipe3 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 3 for pipe {pipeName}");
                        pipe.Pipe3 = pipePart3;
                    }
                    break;
                default:
                    // The item created above still stays in the list even though this row adds no
                    // record to it.
                    MyLog.MyTraceSource.Information($"Invalid record number on line: {rowIndex} ; <{row.Substring(0, 15)}>");
                    break;
            }
        }

        private static void LoadShaftPart(List<Isybau96Item> allItems, Dictionary<string, Isybau96Shaft> shafts, int rowIndex, string row)
        {
            var shaftName = row.Substring(4, 10).Trim();

            if (!shafts.ContainsKey(shaftName))
            {
                var newOne = new Isybau96Shaft();
                allItems.Add(newOne);
                shafts.Add(shaftName, newOne);
            }
            var shaft = shafts[shaftName];

            switch (row[3])
            {
                case '1':
                    {
                        var part1 = new Isybau96Shaft1();
                        part1.Name = shaftName;

                        double doubleValue;

                        // X is in columns 24-34, Y in 35-46 and DMP in 48-56; column 47 is not
                        // read. Unlike the pipe fields, these values are required: a failed parse
                        // throws a GeneralException that contains the offending text.
                        var text = row.Substring(24, 11);
                        if (!DoubleHelper.TryParseDoubleInvariant(text, out doubleValue))
                            throw new MyExceptions.GeneralException("X shaft center invalid: " + text);
                        part1.CenterX = doubleValue;

                        text = row.Substring(35, 12);
                        if (!DoubleHelper.TryParseDoubleInvariant(text, out doubleValue))
                            throw new MyExceptions.GeneralException("Y shaft center invalid: " + text);
                        part1.CenterY = doubleValue;

                        text = row.Substring(48, 9);
                        if (!DoubleHelper.TryParseDoubleInvariant(text, out doubleValue))
                            throw new MyExceptions.GeneralException("DMP invalid: " + text);
                        part1.DmpZ = doubleValue;

                        // Column 58 holds the status, and any digit 0-9 is accepted.
                        var status = row[58];
                        if (status >= '0' && status <= '9')
                            part1.Status = status - '0';

                        if (shaft.Shaft1 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 1 for shaft {shaftName}");
                        shaft.Shaft1 = part1;
                    }
                    break;
                case '2':
                    {
                        var part2 = new Isybau96Shaft2();
                        double dH;

                        // Columns 56-63 give the SMP height. This value is required, and a failed
                        // parse throws.
                        var text = row.Substring(56, 8);
                        if (!DoubleHelper.TryParseDoubleInvariant(text, out dH))
                            throw new MyExceptions.GeneralException("X coordinate invalid: " + text);
                        part2.SmpZ = dH;

                        // The shape defaults to Rund; only 'E' or 'e' in column 27 selects Eckig.
                        part2.Shape = ShaftShape.Rund;
                        var shapeCode = row[27];
                        if (shapeCode == 'E' || shapeCode == 'e')
                            part2.Shape = ShaftShape.Eckig;

                        // There are four five-column sizes: cover length in 17-21, cover width in
                        // 22-26, then, after the shape code in 27, Aufbau length in 28-32 and
                        // width in 33-37. Any that fail to parse stay at -1 until CheckDiameters
                        // runs.
                        text = row.Substring(17, 5);
                        if (DoubleHelper.TryParseDoubleInvariant(text, out dH))
                            part2.DeckelLaenge = dH;
                        text = row.Substring(22, 5);
                        if (DoubleHelper.TryParseDoubleInvariant(text, out dH))
                            part2.DeckelBreite = dH;
                        text = row.Substring(28, 5);
                        if (DoubleHelper.TryParseDoubleInvariant(text, out dH))
                            part2.AufbauLaenge = dH;
                        text = row.Substring(33, 5);
                        if (DoubleHelper.TryParseDoubleInvariant(text, out dH))
                            part2.AufbauBreite = dH;

                        part2.Name = shaftName;
                        if (shaft.Shaft2 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 2 for shaft {shaftName}");
                        shaft.Shaft2 = part2;
                    }
                    break;
                case '3':
                    {
                        var part3 = new Isybau96Shaft3();
                        part3.Name = shaftName;

                        if (shaft.Shaft3 != null)
                            MyLog.MyTraceSource.Warning($"Replacing Record 3 for shaft {shaftName}");
                        shaft.Shaft3 = part3;
                    }
                    break;
                default:
                    MyLog.MyTraceSource.Information($"Invalid record number on line: {rowIndex} ; <{row.Substring(0, 15)}>");
                    break;
            }
        }
    }
}
