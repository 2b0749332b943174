/*
 * Stores, edits and draws slope labels for the level lines and road crown of cross sections. The
 * settings live in Xrecords under the drawing's named objects dictionary. DisplayLabel reads the
 * per-axis settings into a LabelSettingsHolder, adds default records where they are missing and
 * shows the settings dialog. If the dialog is confirmed, it writes the settings back, creates or
 * erases empty MText labels per section, and stores their handles as hex strings. Refresh reads
 * the same settings and, for each section whose axis has shown labels, sets each label's text,
 * height, rotation and position through SetMTextData from the polyline segment the label belongs
 * to. Clear erases the recorded labels and marks them hidden, and ClearProfilerData runs Clear
 * with the static deleteProfilerData flag set so that the stored data and the level line polylines
 * are removed as well.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using MyUtilities.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Commands
{
    /// <summary>
    /// All members except the empty constructor are static. The commands share the axis and section
    /// dictionaries, where integer keys are axis, section or level line ids and the road crown uses
    /// the pseudo level line id -1.
    /// </summary>
    internal class Labels
    {
        /// <summary>
        /// Set only by ClearProfilerData around its call to Clear; while true, Clear also removes
        /// the crown and level line records and erases the level line polylines. Clear sets it back
        /// to false when it ends.
        /// </summary>
        private static bool deleteProfilerData = false;

        public static void DisplayLabel(Document document)
        {
            LabelSettingsHolder holder = new LabelSettingsHolder();
            Document doc = document;
            Database db = doc.Database;

            // -1 marks the precision as not read yet, so only the first axis whose record is found
            // fills these. An axis lacking the record sets both to 2, so axis 1 holding (3, 1)
            // followed by an axis without a record leaves the holder at (2, 2).
            int ratioDecimals = -1;
            int slopeDecimals = -1;
            const string crownKey = "CROWN_TEXT_SETTINGS";
            const string decimalKey = "LABEL_DECIMAL_PLACES";
            // Holder key under which the road crown is kept beside an axis's real level lines,
            // whose ids come from parsed dictionary keys.
            int crownLLid = -1;

            // Get Data from DoNotModifyDictionary
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = doc.TransactionManager.StartTransaction())
            {
                DBDictionary npod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // Without the axis data dictionary there is nothing to label; the transaction ends
                // uncommitted, and nothing has been changed at this point.
                if (!npod.Contains("C123_AXIS_DATA")) return;
                DBDictionary axdata = (DBDictionary)tr.GetObject(npod.GetAt("C123_AXIS_DATA"), OpenMode.ForRead);
                if (axdata == null) return;

                // Iterate all Axis
                foreach (DBDictionaryEntry axe in axdata)
                {
                    int axid = 0;
                    // Entries with a non-integer key are skipped; the integer is the axis id that
                    // keys the other dictionaries below.
                    if (!Int32.TryParse(axe.Key, out axid)) continue;
                    // Name
                    string axname = "";
                    // The axis name comes from a separate dictionary keyed by the same id; an axis
                    // missing there is skipped entirely, so it gets no holder entry and no default
                    // records.
                    DBDictionary ads = (DBDictionary)tr.GetObject(npod.GetAt("C123_AXIS"), OpenMode.ForRead);
                    if (!ads.Contains(axid.ToString())) continue;
                    ObjectId adi = ads.GetAt(axid.ToString());
                    DBObject adso = tr.GetObject(adi, OpenMode.ForRead);
                    DBDictionary d = (DBDictionary)adso;
                    Xrecord axso = (Xrecord)tr.GetObject(d.GetAt("DATA"), OpenMode.ForRead);
                    // The third value of the axis's DATA record is taken as its name.
                    axname = (string)axso.Data.AsArray()[2].Value;
                    holder.AddAxis(axid, axname);
                    // Opened for write because default precision and crown records may be added to
                    // it below.
                    DBDictionary axd = (DBDictionary)tr.GetObject(axe.Value, OpenMode.ForWrite);
                    // Read precisions
                    if (axd.Contains(decimalKey))
                    {
                        if (ratioDecimals == -1)
                        {
                            Xrecord xr = (Xrecord)tr.GetObject(axd.GetAt(decimalKey), OpenMode.ForRead);
                            TypedValue[] dat = xr.Data.AsArray();
                            {
                                // The record holds two integers: decimals for ratio labels, then
                                // decimals for percent labels.
                                ratioDecimals = (int)dat[0].Value;
                                slopeDecimals = (int)dat[1].Value;
                                holder.NumberOfDecimalPlacesForRatio = ratioDecimals;
                                holder.NumberOfDecimalPlacesForPercent = slopeDecimals;
                            }
                        }
                    }
                    else
                    {
                        if (!axd.Contains(decimalKey))
                        {
                            Xrecord xr = new Xrecord();
                            // Group code 90 is a 32-bit integer; both precisions default to 2
                            // decimals, and this default also overwrites what an earlier axis put
                            // into the holder.
                            xr.Data = new ResultBuffer(new TypedValue(90, 2), new TypedValue(90, 2));
                            axd.SetAt(decimalKey, xr);
                            tr.AddNewlyCreatedDBObject(xr, true);
                            ratioDecimals = slopeDecimals = holder.NumberOfDecimalPlacesForRatio = holder.NumberOfDecimalPlacesForPercent = 2;
                        }
                    }
                    // Levellines
                    const string profilerKey = "PROFILER_DATA";
                    if (axd.Contains(profilerKey))
                    {
                        DBDictionary pd = (DBDictionary)tr.GetObject(axd.GetAt(profilerKey), OpenMode.ForRead);
                        foreach (DBDictionaryEntry pe in pd)
                        {
                            int levelline = 0;
                            if (!Int32.TryParse(pe.Key, out levelline)) continue;
                            Xrecord lx = (Xrecord)tr.GetObject(pe.Value, OpenMode.ForRead);
                            TypedValue[] vs = lx.Data.AsArray();
                            // Each numeric key of the profiler data is one level line; its record
                            // holds display flag, label type text, text size and name, in that
                            // order.
                            holder.AddLevelline(axid, levelline);
                            var cls = holder[axid, levelline];
                            // The flag is written with group code 290 and read here as a short;
                            // any value above zero means shown.
                            cls.Display = ((short)vs[0].Value) > 0;
                            cls.Name = (string)vs[3].Value;
                            // Only the exact Ratio text gives RATIO; any other text, the empty one
                            // included, gives PERCENT.
                            cls.Type = ((string)vs[1].Value) == Common.Language.Ratio ? LabelType.RATIO : LabelType.PERCENT;
                            cls.TextSize = (double)vs[2].Value;
                        }
                    }
                    // An axis without crown settings gets a hidden default with an empty type
                    // text, which reads as PERCENT below, and text size 0.2 (group code 40, a
                    // double).
                    if (!axd.Contains(crownKey))
                    {
                        Xrecord xr = new Xrecord();
                        xr.Data = new ResultBuffer(new TypedValue(290, false), new TypedValue(1, ""), new TypedValue(40, .2), new TypedValue(1, ""));
                        axd.SetAt(crownKey, xr);
                        tr.AddNewlyCreatedDBObject(xr, true);
                    }
                    {
                        // Read whether the crown record already existed or was just created, so
                        // every axis that reaches this point has a crown entry in the holder.
                        Xrecord xr = (Xrecord)tr.GetObject(axd.GetAt(crownKey), OpenMode.ForRead);
                        TypedValue[] vs = xr.Data.AsArray();
                        // The crown is added as level line -1 with a fixed display name, so the
                        // dialog lists it next to the axis's level lines.
                        holder.AddLevelline(axid, crownLLid);
                        var cls = holder[axid, crownLLid];
                        cls.Name = "Crown of the road";
                        cls.Display = ((short)vs[0].Value) > 0;
                        cls.Type = ((string)vs[1].Value) == Common.Language.Ratio ? LabelType.RATIO : LabelType.PERCENT;
                        cls.TextSize = (double)vs[2].Value;
                    }
                }
                // Make sure every section holds crown text settings
                if (npod.Contains("C123_QSECT"))
                {
                    // Each section gets a crown record with two empty handle strings, meaning no
                    // crown texts exist yet; the write pass, Refresh and Clear read both entries.
                    DBDictionary qsct = (DBDictionary)tr.GetObject(npod.GetAt("C123_QSECT"), OpenMode.ForWrite);
                    foreach (DBDictionaryEntry qe in qsct)
                    {
                        DBDictionary d = (DBDictionary)tr.GetObject(qe.Value, OpenMode.ForWrite);
                        if (d == null) continue;

                        if (!d.Contains(crownKey))
                        {
                            Xrecord xr = new Xrecord();
                            xr.Data = new ResultBuffer(
                                new TypedValue(1, ""),
                                new TypedValue(1, ""));
                            d.SetAt(crownKey, xr);
                            tr.AddNewlyCreatedDBObject(xr, true);
                        }
                    }
                }
                // Committing here keeps the default records even when the dialog is then
                // cancelled.
                tr.Commit();
            }

            // Show settings UI
            if (!LabelSettings.SetLabels(holder)) return;

            // Write the settings back
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = doc.TransactionManager.StartTransaction())
            {
                // The dictionaries are opened again because the first transaction ended before the
                // dialog ran.
                DBDictionary npod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                // The first pass already returned when this dictionary was absent.
                DBDictionary axdata = (DBDictionary)tr.GetObject(npod.GetAt("C123_AXIS_DATA"), OpenMode.ForRead);
                if (axdata == null) return;

                const string layerName = "123_QSchnitt_Neigungs_Beschriftung";
                ObjectId oid;
                // The label layer is created, if absent, in its own nested transaction and
                // committed there, so its id is set before any text is placed on it below.
                using (Autodesk.AutoCAD.DatabaseServices.Transaction layerTr = doc.TransactionManager.StartTransaction())
                {
                    var lt = layerTr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    if (!lt.Has(layerName))
                    {
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = layerName;
                        ltr.Color = Color.FromColorIndex(ColorMethod.ByLayer, 7);
                        lt.Add(ltr);
                        layerTr.AddNewlyCreatedDBObject(ltr, true);
                    }
                    oid = lt[layerName];
                    layerTr.Commit();
                }

                // Iterate all Axis
                foreach (DBDictionaryEntry axe in axdata)
                {
                    int axid = 0;
                    if (!Int32.TryParse(axe.Key, out axid)) continue;
                    // Read access is enough, since only child Xrecords are opened for write.
                    DBDictionary axd = (DBDictionary)tr.GetObject(axe.Value, OpenMode.ForRead);
                    // Write decimal places
                    if (axd.Contains(decimalKey))
                    {
                        // Every axis with a precision record gets the same two values from the
                        // holder, so all axes share one precision.
                        Xrecord xr = (Xrecord)tr.GetObject(axd.GetAt(decimalKey), OpenMode.ForWrite);
                        TypedValue[] dat = xr.Data.AsArray();
                        {
                            dat[0] = new TypedValue(90, holder.NumberOfDecimalPlacesForRatio);
                            dat[1] = new TypedValue(90, holder.NumberOfDecimalPlacesForPercent);
                            // Xrecord data is replaced as a whole: the copied array is changed and
                            // written back as a new buffer.
                            xr.Data = new ResultBuffer(dat);
                        }
                    }

                    // Over all levellines
                    string profilerKey = "PROFILER_DATA";
                    if (axd.Contains(profilerKey))
                    {
                        DBDictionary pd = (DBDictionary)tr.GetObject(axd.GetAt(profilerKey), OpenMode.ForRead);

                        foreach (DBDictionaryEntry pe in pd)
                        {
                            int levelline = 0;
                            if (!Int32.TryParse(pe.Key, out levelline)) continue;
                            // Each level line record is rebuilt from the holder in the order it
                            // was read: display flag as code 290, type text, text size as code 40,
                            // then name.
                            Xrecord lx = (Xrecord)tr.GetObject(pe.Value, OpenMode.ForWrite);
                            var ls = holder[axid, levelline];
                            ResultBuffer elements = new ResultBuffer(
                                new TypedValue(290, ls.Display),
                                new TypedValue(1, ls.Type == LabelType.PERCENT ? Common.Language.Percent : Common.Language.Ratio),
                                new TypedValue(40, ls.TextSize),
                                new TypedValue(1, holder[axid, levelline].Name));
                            lx.Data = elements;
                        }

                        // The crown settings of the axis are written into its first three values;
                        // the fourth value of the record is kept.
                        LevellineLabelSettings crown = holder[axid, crownLLid];

                        Xrecord xr2 = (Xrecord)tr.GetObject(axd.GetAt(crownKey), OpenMode.ForWrite);
                        TypedValue[] dat2 = xr2.Data.AsArray();

                        dat2[0] = new TypedValue(290, crown.Display);
                        dat2[1] = new TypedValue(1, crown.Type == LabelType.PERCENT ? Common.Language.Percent : Common.Language.Ratio);
                        dat2[2] = new TypedValue(40, crown.TextSize);
                        xr2.Data = new ResultBuffer(dat2);
                    }
                    // Reached for each parsed axis, including those without level line data; when
                    // the holder has no crown entry for the axis, the result is null and the axis
                    // is skipped.
                    LevellineLabelSettings ls3 = holder[axid, crownLLid];
                    if (ls3 == null)
                    {
                        continue;
                    }

                    // A non-null crown entry means the first pass reached this axis and made sure
                    // its crown record exists.
                    Xrecord xr3 = (Xrecord)tr.GetObject(axd.GetAt(crownKey), OpenMode.ForWrite);
                    TypedValue[] dat3 = xr3.Data.AsArray();

                    dat3[0] = new TypedValue(290, ls3.Display);
                    dat3[1] = new TypedValue(1, ls3.Type == LabelType.PERCENT ? Common.Language.Percent : Common.Language.Ratio);
                    dat3[2] = new TypedValue(40, ls3.TextSize);
                    xr3.Data = new ResultBuffer(dat3);

                }

                // Write Label Positions
                if (npod.Contains("C123_QSECT"))
                {
                    DBDictionary d = (DBDictionary)tr.GetObject(npod.GetAt("C123_QSECT"), OpenMode.ForWrite);
                    // New labels go into the space that is current when the command runs.
                    BlockTableRecord modelspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    foreach (DBDictionaryEntry qe in d)
                    {
                        int qsid = 0;
                        if (!Int32.TryParse(qe.Key, out qsid)) continue;
                        DBDictionary e = (DBDictionary)tr.GetObject(qe.Value, OpenMode.ForWrite);
                        Xrecord sectdata = (Xrecord)tr.GetObject(e.GetAt("SECT_DATA"), OpenMode.ForRead);
                        TypedValue[] sdata = sectdata.Data.AsArray();
                        // The first value of SECT_DATA is the section's axis id, stored as a
                        // short.
                        int axeid = (short)sdata[0].Value;
                        DBDictionary profilerPolylines = null;
                        // Stays null when the section has no level line polylines, and then every
                        // real level line of the section is skipped below.
                        if (e.Contains("PROFILER_POLYLINES")) profilerPolylines = (DBDictionary)tr.GetObject(e.GetAt("PROFILER_POLYLINES"), OpenMode.ForWrite);

                        // Iterate over all LLs
                        foreach (int axlls in holder.GetAllLevellines(axeid))
                        {
                            // The level lines come from the holder for the section's axis, and the
                            // crown id -1 is among them.
                            LevellineLabelSettings llls = holder[axeid, axlls];
                            // Crown labels are a pair of texts whose handles are kept in the
                            // section's own crown record.
                            if (axlls == crownLLid)
                            {

                                // sectdata and sdata are reused here; the axis id has already been
                                // taken from SECT_DATA.
                                sectdata = (Xrecord)tr.GetObject(e.GetAt(crownKey), OpenMode.ForWrite);
                                sdata = sectdata.Data.AsArray();

                                MText t1 = null;
                                MText t2 = null;

                                string hEName = (string)sdata[0].Value;
                                string hEName1 = (string)sdata[1].Value;
                                // Both handles are set and cleared together, so testing the first
                                // one decides for both.
                                if (hEName != "")
                                {
                                    // Handles are kept as hex text: a handle of 676 is stored as
                                    // "2a4" and parsed back with AllowHexSpecifier.
                                    long longHandle = Int64.Parse(hEName, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    t1 = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                    longHandle = Int64.Parse(hEName1, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    t2 = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                }

                                // A hidden crown erases existing texts and clears both handle
                                // strings, so Refresh and Clear no longer look for them.
                                if (!llls.Display)
                                {
                                    if (t1 != null)
                                    {
                                        t1.Erase(true);
                                        t2.Erase(true);
                                        sdata[0] = new TypedValue(1, "");
                                        sdata[1] = new TypedValue(1, "");
                                        sectdata.Data = new ResultBuffer(sdata);
                                    }
                                    continue;
                                }

                                // New labels get empty contents here. Refresh, run when the command
                                // ends, fills in text, size and position.
                                if (t1 == null)
                                {
                                    t1 = new MText();
                                    t2 = new MText();
                                    // New texts go onto the label layer prepared above.
                                    t1.SetLayerId(oid, false);
                                    t2.SetLayerId(oid, false);
                                    modelspace.AppendEntity(t1);
                                    modelspace.AppendEntity(t2);

                                    tr.AddNewlyCreatedDBObject(t1, true);
                                    tr.AddNewlyCreatedDBObject(t2, true);
                                }

                                // Handles are read after AppendEntity, once the texts belong to
                                // the database, and are stored as lowercase hex.
                                sdata[0] = new TypedValue(1, t1.Handle.Value.ToString("x"));
                                sdata[1] = new TypedValue(1, t2.Handle.Value.ToString("x"));
                                sectdata.Data = new ResultBuffer(sdata);
                            }
                            else
                            {

                                // A level line without a polyline in this section gets no label
                                // here.
                                if (profilerPolylines == null || !profilerPolylines.Contains(axlls.ToString()))
                                {
                                    continue;
                                }

                                sectdata = (Xrecord)tr.GetObject(profilerPolylines.GetAt(axlls.ToString()), OpenMode.ForWrite);
                                sdata = sectdata.Data.AsArray();
                                MText t1 = null;

                                // In a level line polyline record the third value is the label
                                // text handle and the first is the polyline's own handle.
                                string hEName = (string)sdata[2].Value;
                                if (hEName != "")
                                {
                                    long longHandle = Int64.Parse(hEName, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    t1 = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                }


                                // Hiding works as for the crown: the text is erased and its handle
                                // string is emptied.
                                if (!llls.Display)
                                {
                                    if (t1 != null)
                                    {
                                        t1.Erase(true);
                                        sdata[2] = new TypedValue(1, "");
                                        sectdata.Data = new ResultBuffer(sdata);
                                    }
                                    continue;
                                }

                                // A missing label is created empty on the label layer, and its
                                // handle goes into the third value.
                                if (t1 == null)
                                {
                                    t1 = new MText();
                                    t1.SetLayerId(oid, false);
                                    modelspace.AppendEntity(t1);

                                    tr.AddNewlyCreatedDBObject(t1, true);
                                }

                                sdata[2] = new TypedValue(1, t1.Handle.Value.ToString("x"));
                                sectdata.Data = new ResultBuffer(sdata);
                            }

                        }
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// FÜr alle anzuzeigenden Levellines Labels aktualisieren. Label sind Mtexte welche an die Levellines ausgerichtet sind
        /// Die Größen werden aus den Einstellungen geladen
        /// </summary>
        /// <param name="document"></param>
        public static void Refresh(Document document)
        {
            Document doc = document;
            Database db = doc.Database;
            // Maps axis id to level line id to type, text size and name. Only shown level lines
            // and a shown crown enter it, so a missing key means there is no label to update.
            Dictionary<int, Dictionary<int, Tuple<LabelType, double, string>>> labelSettings = new Dictionary<int, Dictionary<int, Tuple<LabelType, double, string>>>();
            const string crownKey = "CROWN_TEXT_SETTINGS";
            // Filled from the first axis that has a precision record; records of later axes are
            // not read.
            int ratioDecimals = -1;
            int slopeDecimals = -1;
            int crownLLid = -1;
            const string decimalKey = "LABEL_DECIMAL_PLACES";

            // Get Data from DoNotModifyDictionary
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary npod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (!npod.Contains("C123_AXIS_DATA"))
                {
                    tr.Dispose();
                    return;
                }
                DBDictionary axdata = (DBDictionary)tr.GetObject(npod.GetAt("C123_AXIS_DATA"), OpenMode.ForRead);

                // Iterate all Axis
                foreach (DBDictionaryEntry axe in axdata)
                {
                    int axeid = 0;
                    if (!Int32.TryParse(axe.Key, out axeid)) continue;
                    DBDictionary axd = (DBDictionary)tr.GetObject(axe.Value, OpenMode.ForRead);
                    // Read precisions
                    if (ratioDecimals == -1)
                    {
                        if (axd.Contains(decimalKey))
                        {
                            Xrecord xr = (Xrecord)tr.GetObject(axd.GetAt(decimalKey), OpenMode.ForRead);
                            TypedValue[] dat = xr.Data.AsArray();
                            {
                                ratioDecimals = (int)dat[0].Value;
                                slopeDecimals = (int)dat[1].Value;
                            }
                        }
                    }


                    // Levellines
                    const string profilerKey = "PROFILER_DATA";
                    if (axd.Contains(profilerKey))
                    {
                        DBDictionary pd = (DBDictionary)tr.GetObject(axd.GetAt(profilerKey), OpenMode.ForRead);
                        foreach (DBDictionaryEntry pe in pd)
                        {
                            int llid = 0;
                            if (!Int32.TryParse(pe.Key, out llid)) continue;
                            Xrecord lx = (Xrecord)tr.GetObject(pe.Value, OpenMode.ForRead);
                            TypedValue[] vs = lx.Data.AsArray();
                            // Hidden level lines (flag 0) are left out, so their texts in the
                            // sections are not touched.
                            if ((short)vs[0].Value == 0)
                            {
                                continue;
                            }
                            // Levelline Types
                            if (!labelSettings.ContainsKey(axeid)) labelSettings.Add(axeid, new Dictionary<int, Tuple<LabelType, double, string>>());
                            // The first record seen for a level line id is kept.
                            if (!labelSettings[axeid].ContainsKey(llid))
                            {
                                // Here only the exact Percent text gives PERCENT, and every other
                                // text gives RATIO.
                                LabelType type = (string)vs[1].Value == Common.Language.Percent ? LabelType.PERCENT : LabelType.RATIO;

                                // Label text size
                                double textSize = (double)vs[2].Value;


                                string name = (string)vs[3].Value;
                                labelSettings[axeid].Add(llid, new Tuple<LabelType, double, string>(type, textSize, name));
                            }
                        }
                    }
                    // Load crown settings
                    if (axd.Contains(crownKey))
                    {
                        Xrecord crownXR = (Xrecord)tr.GetObject(axd.GetAt(crownKey), OpenMode.ForWrite);
                        TypedValue[] crownData = crownXR.Data.AsArray();
                        // The crown enters under id -1 only when its flag is above zero; its name
                        // is left empty.
                        if ((short)crownData[0].Value > 0)
                        {
                            // Levelline Types
                            if (!labelSettings.ContainsKey(axeid)) labelSettings.Add(axeid, new Dictionary<int, Tuple<LabelType, double, string>>());
                            if (!labelSettings[axeid].ContainsKey(crownLLid))
                            {
                                LabelType type = (string)crownData[1].Value == Common.Language.Percent ? LabelType.PERCENT : LabelType.RATIO;

                                // Label text size
                                double textSize = (double)crownData[2].Value;


                                labelSettings[axeid].Add(crownLLid, new Tuple<LabelType, double, string>(type, textSize, ""));
                            }
                        }
                    }
                }

                // Iterate all sections
                if (npod.Contains("C123_QSECT"))
                {
                    DBDictionary d = (DBDictionary)tr.GetObject(npod.GetAt("C123_QSECT"), OpenMode.ForWrite);
                    // With no sections the method returns before committing; nothing has been
                    // changed at that point.
                    if (d.Count == 0) return;

                    // An exception ends the refresh of its section only, so the other sections are
                    // still refreshed. Changes made so far are committed below.
                    foreach (DBDictionaryEntry de in d)
                    {
                        try
                        {
                            DBDictionary e = (DBDictionary)tr.GetObject(de.Value, OpenMode.ForWrite);
                            if (e == null)
                            {
                                continue;
                            }

                            Xrecord sectxr = (Xrecord)tr.GetObject(e.GetAt("SECT_DATA"), OpenMode.ForRead);

                            // The section's axis id selects which settings in the map apply.
                            int axeid = (short)sectxr.Data.AsArray()[0].Value;
                            sectxr = (Xrecord)tr.GetObject(e.GetAt("MORE"), OpenMode.ForRead);
                            TypedValue[] moreValues = sectxr.Data.AsArray();
                            // The first value of MORE is a distance subtracted from the start
                            // marker's X.
                            double dist = (double)moreValues[0].Value;


                            // Get station marker position
                            sectxr = (Xrecord)tr.GetObject(e.GetAt("START_POS_MARKER"), OpenMode.ForRead);
                            string hEName = (string)sectxr.Data.AsArray()[0].Value;
                            long longHandle = Int64.Parse(hEName, System.Globalization.NumberStyles.AllowHexSpecifier);
                            // START_POS_MARKER holds the handle of a circle whose centre is the
                            // reference for the station position.
                            Circle c = (Circle)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForRead);
                            // Example: a marker centred at X 500 with a distance of 20 gives a
                            // station point at X 480, with the same Y and Z. SetMTextData compares
                            // the segment ends with this point to choose the arrow.
                            Point3d stationMarker = new Point3d(c.Center.X - dist, c.Center.Y, c.Center.Z);

                            // Write Labels if there are any to show:
                            if (labelSettings.ContainsKey(axeid))
                            {
                                if (e.Contains("PROFILER_POLYLINES"))
                                {
                                    DBDictionary f = (DBDictionary)tr.GetObject(e.GetAt("PROFILER_POLYLINES"), OpenMode.ForRead);
                                    if (f == null)
                                    {
                                        continue;
                                    }

                                    foreach (DBDictionaryEntry fe in f)
                                    {
                                        // Int32.Parse throws on a non-numeric key, and the catch
                                        // below then ends this section's refresh.
                                        int k = Int32.Parse(fe.Key);
                                        if (!labelSettings[axeid].ContainsKey(k))
                                        {
                                            continue;
                                        }

                                        sectxr = (Xrecord)tr.GetObject(fe.Value, OpenMode.ForRead);
                                        TypedValue[] vs = sectxr.Data.AsArray();
                                        // The first value is the level line polyline's handle and
                                        // the third is its label's handle, both hex strings.
                                        string l = (string)vs[0].Value;
                                        Handle lH = new Handle(Int64.Parse(l, System.Globalization.NumberStyles.AllowHexSpecifier));
                                        Polyline pl = (Polyline)tr.GetObject(db.GetObjectId(false, lH, 0), OpenMode.ForRead);
                                        if (pl == null)
                                        {
                                            continue;
                                        }

                                        // Only the first segment, vertex 0 to vertex 1, of the
                                        // level line polyline is labelled.
                                        Point3d p1 = pl.GetPoint3dAt(0);
                                        Point3d p2 = pl.GetPoint3dAt(1);

                                        LabelType type = labelSettings[axeid][k].Item1;
                                        // MtextHandle
                                        string m = (string)vs[2].Value;
                                        Handle mH = new Handle(Int64.Parse(m, System.Globalization.NumberStyles.AllowHexSpecifier));
                                        MText mT = (MText)tr.GetObject(db.GetObjectId(false, mH, 0), OpenMode.ForWrite);
                                        if (mT == null)
                                        {
                                            continue;
                                        }
                                        double size = labelSettings[axeid][k].Item2;
                                        // The height is set before SetMTextData, which measures
                                        // the text at this height.
                                        mT.TextHeight = size;
                                        SetMTextData(tr, doc, p1, p2, stationMarker, mT, type, ratioDecimals, slopeDecimals);
                                    }
                                }

                                // The crown needs its own shown entry; without it the section is
                                // done.
                                if (!labelSettings[axeid].ContainsKey(crownLLid))
                                {
                                    continue;
                                }

                                Xrecord crown = (Xrecord)tr.GetObject(e.GetAt(crownKey), OpenMode.ForRead);
                                TypedValue[] data = crown.Data.AsArray();
                                string t = (string)data[0].Value;
                                Handle tH = new Handle(Int64.Parse(t, System.Globalization.NumberStyles.AllowHexSpecifier));
                                // Both crown handles are parsed before the road polyline is looked
                                // up, so both must hold hex strings here.
                                MText t1 = (MText)tr.GetObject(db.GetObjectId(false, tH, 0), OpenMode.ForWrite);
                                string s = (string)data[1].Value;
                                Handle sH = new Handle(Int64.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
                                MText t2 = (MText)tr.GetObject(db.GetObjectId(false, sH, 0), OpenMode.ForWrite);
                                if (e.Contains("GRAD_0_ROAD_POLY"))
                                {
                                    sectxr = (Xrecord)tr.GetObject(e.GetAt("GRAD_0_ROAD_POLY"), OpenMode.ForRead);
                                    hEName = (string)sectxr.Data.AsArray()[0].Value;
                                    longHandle = Int64.Parse(hEName, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    Polyline poly = (Polyline)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForRead);

                                    LabelType type = labelSettings[axeid][crownLLid].Item1;
                                    double size = labelSettings[axeid][crownLLid].Item2;
                                    if (t1 != null) t1.TextHeight = size;
                                    if (t2 != null) t2.TextHeight = size;



                                    // The crown texts follow two segments of the road polyline: t1
                                    // uses vertex 0 to 1 and t2 uses vertex 1 to 2, with the same
                                    // type and size.
                                    Point3d p1 = poly.GetPoint3dAt(0);
                                    Point3d p2 = poly.GetPoint3dAt(1);
                                    if (t1 != null) SetMTextData(tr, doc, p1, p2, stationMarker, t1, type, ratioDecimals, slopeDecimals);
                                    p1 = poly.GetPoint3dAt(1);
                                    p2 = poly.GetPoint3dAt(2);
                                    if (t2 != null) SetMTextData(tr, doc, p1, p2, stationMarker, t2, type, ratioDecimals, slopeDecimals);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Alle Gradientenbeschriftungen aus den Schnitten löschen
        /// Optional auch die ProFiler-Daten löschen
        /// 
        /// Benutzt:
        ///     Aus Do not Modify die Q-Schnitte:
        ///         Markiert die Gradientenbeschriftungen als nicht anzuzeigen
        ///         Entfernt die Labels
        ///     (Löscht optional die ProFiler-Daten)
        /// </summary>
        /// <param name="document"></param>
        public static void Clear(Document document)
        {
            Document doc = document;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            const string crownKey = "CROWN_TEXT_SETTINGS";
            // Get Data from DoNotModifyDictionary
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = doc.TransactionManager.StartTransaction())
            {
                DBDictionary npod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                if (npod.Contains("C123_AXIS_DATA"))
                {
                    // Axis settings are reset first: the crown flag and every level line flag
                    // become false, so a later DisplayLabel shows them as hidden.
                    DBDictionary axdata = (DBDictionary)tr.GetObject(npod.GetAt("C123_AXIS_DATA"), OpenMode.ForWrite);
                    foreach (DBDictionaryEntry axe in axdata)
                    {
                        int axeid = 0;
                        if (!Int32.TryParse(axe.Key, out axeid)) continue;
                        // Reset Crown
                        DBDictionary axd = (DBDictionary)tr.GetObject(axe.Value, OpenMode.ForWrite);
                        if (axd.Contains(crownKey))
                        {
                            Xrecord crownXR = (Xrecord)tr.GetObject(axd.GetAt(crownKey), OpenMode.ForWrite);
                            TypedValue[] crownData = crownXR.Data.AsArray();
                            // Only the display flag changes; type and size stay as they were.
                            crownData[0] = new TypedValue(290, false);
                            crownXR.Data = new ResultBuffer(crownData);
                            // In delete mode the crown record is removed after being reset.
                            if (deleteProfilerData) axd.Remove(crownKey);

                        }
                        const string profilerKey = "PROFILER_DATA";
                        if (axd.Contains(profilerKey))
                        {
                            // In delete mode the whole profiler data dictionary of the axis is
                            // removed instead of having its flags cleared.
                            if (deleteProfilerData) axd.Remove(profilerKey);
                            else
                            {
                                DBDictionary pd = (DBDictionary)tr.GetObject(axd.GetAt(profilerKey), OpenMode.ForRead);
                                foreach (DBDictionaryEntry pe in pd)
                                {
                                    int llid = Int32.Parse(pe.Key);
                                    Xrecord lx = (Xrecord)tr.GetObject(pe.Value, OpenMode.ForWrite);
                                    TypedValue[] vs = lx.Data.AsArray();
                                    vs[0] = new TypedValue(290, false);
                                    lx.Data = new ResultBuffer(vs);
                                }
                            }
                        }
                    }
                }
                // Iterate over QSecht
                if (npod.Contains("C123_QSECT"))
                {
                    // Then each section's label texts are erased and their handle strings emptied.
                    DBDictionary d = (DBDictionary)tr.GetObject(npod.GetAt("C123_QSECT"), OpenMode.ForWrite);
                    foreach (DBDictionaryEntry de in d)
                    {
                        int axeid = 0;
                        // Sections whose key is not an integer are skipped.
                        if (!Int32.TryParse(de.Key, out axeid))
                        {
                            continue;
                        }
                        DBDictionary e = (DBDictionary)tr.GetObject(de.Value, OpenMode.ForWrite);
                        // Crown Labels
                        if (e.Contains(crownKey))
                        {
                            Xrecord xr = (Xrecord)tr.GetObject(e.GetAt(crownKey), OpenMode.ForWrite);
                            TypedValue[] dat = xr.Data.AsArray();

                            // Text 1
                            string r = (string)dat[0].Value;
                            // An empty string means no text was created for this slot.
                            if (r != "")
                            {
                                long longHandle = Int64.Parse(r, System.Globalization.NumberStyles.AllowHexSpecifier);
                                MText t = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                t.Erase(true);
                            }
                            // Text 2
                            r = (string)dat[1].Value;
                            if (r != "")
                            {
                                long longHandle = Int64.Parse(r, System.Globalization.NumberStyles.AllowHexSpecifier);
                                MText t = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                t.Erase(true);
                            }


                            dat[0] = new TypedValue(1, "");
                            dat[1] = new TypedValue(1, "");
                            xr.Data = new ResultBuffer(dat);

                            // In delete mode the section's crown record is removed after its texts
                            // are gone.
                            if (deleteProfilerData)
                            {
                                e.Remove(crownKey);
                            }
                        }
                        const string profilerKey = "PROFILER_POLYLINES";
                        if (!e.Contains(profilerKey))
                        {
                            continue;
                        }
                        DBDictionary f = (DBDictionary)tr.GetObject(e.GetAt(profilerKey), OpenMode.ForWrite);
                        foreach (DBDictionaryEntry fe in f)
                        {
                            int levellineID = Int32.Parse(fe.Key);
                            Xrecord fx = (Xrecord)tr.GetObject(fe.Value, OpenMode.ForWrite);
                            TypedValue[] dat = fx.Data.AsArray();
                            // The third value is the label text handle; it is emptied whether or
                            // not a text existed.
                            string r = (string)dat[2].Value;
                            if (r != "")
                            {
                                long longHandle = Int64.Parse(r, System.Globalization.NumberStyles.AllowHexSpecifier);
                                MText t = (MText)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                t.Erase(true);
                            }
                            dat[2] = new TypedValue(1, "");
                            fx.Data = new ResultBuffer(dat);

                            // In delete mode the polyline named by the first value is erased as
                            // well, and after the loop the section's whole polyline dictionary is
                            // removed.
                            if (deleteProfilerData)
                            {
                                r = (string)dat[0].Value;
                                if (r != "")
                                {
                                    long longHandle = Int64.Parse(r, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    Polyline p = (Polyline)tr.GetObject(db.GetObjectId(false, new Handle(longHandle), 0), OpenMode.ForWrite);
                                    p.Erase(true);
                                }
                                dat[0] = new TypedValue(1, "");
                            }
                        }
                        if (deleteProfilerData) e.Remove(profilerKey);
                    }
                }
                tr.Commit();
            }
            // Reset so that the next plain Clear keeps the stored data.
            deleteProfilerData = false;
        }

        public static void ClearProfilerData(Document doc)
        {
            // The prompt asks for code 123; a cancelled prompt or any other number returns without
            // changing anything.
            PromptIntegerOptions pio = new PromptIntegerOptions("Bitte Code 123 eingeben und mit <Enter> bestätigen, um alle ProFiler Objekte zu löschen:");
            PromptIntegerResult pir = doc.Editor.GetInteger(pio);
            if (pir.Status != PromptStatus.OK) return;
            if (pir.Value != 123) return;
            // The flag switches Clear into delete mode for this one call.
            deleteProfilerData = true;
            Clear(doc);
            deleteProfilerData = false;
        }


        /// <summary>
        /// Setzt Text, Drehung und Position eines Labels an der Linie P1 -> P2
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="doc"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="center"></param>
        /// <param name="textControl"></param>
        /// <param name="type"></param>
        /// <param name="ratioDecimals"></param>
        /// <param name="slopeDecimals"></param>
        private static void SetMTextData(Transaction tr, Document doc, Point3d p1, Point3d p2, Point3d center, MText textControl, LabelType type, int ratioDecimals, int slopeDecimals)
        {
            // The helper's result is used as an angle in radians by Tan, Sin, Cos and the rotation
            // matrix below.
            double slope = MyUtilities.Helpers.Calculations.AngleBetweenPointsRAD(p1.X, p2.X, p1.Y, p2.Y); ;
            string labelString = "";
            if (type == LabelType.PERCENT)
            {
                // left is true when both segment ends lie at or left of the station point after
                // rounding to two decimals; for example, ends at X 479.996 and 470 against 480
                // both count as left.
                bool left = Math.Round(p1.X - center.X,2) <= 0 && Math.Round(p2.X - center.X,2) <= 0;
                // The up arrow is chosen for slope ≥ 0 when not left, or slope ≤ 0 when left; a
                // zero slope gets the up arrow on either side.
                bool positive = ((slope >= 0) && !left) || ((slope <= 0) & left);
                if (positive)
                    labelString = "↑  ";
                else
                    labelString = "↓  ";

                // Percent is tan(slope) × 100 without its sign: a slope of 0.05 rad gives 5.0042,
                // shown as "5.00 %" with 2 decimals after the arrow.
                double tmp = Math.Tan(slope) * 100;
                tmp = Math.Abs(tmp);
                // Invariant formatting keeps a dot as decimal separator whatever the system
                // culture is.
                labelString = labelString + tmp.ToString("F" + slopeDecimals.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo) + " % ";
            }
            else if (type == LabelType.RATIO)
            {
                // For ratios, a and o are the absolute vertical and horizontal parts of the
                // segment length h, derived from the slope.
                double dx = p1.X - p2.X;
                double dy = p1.Y - p2.Y;
                //hypotenuse
                double h = Math.Sqrt((dx * dx) + (dy * dy));
                //opposite
                double a = Math.Sin(slope) * h;
                //adjacent
                double o = Math.Cos(slope) * h;
                a = Math.Abs(a);
                o = Math.Abs(o);
                double ratio = 0;
                // The smaller part is scaled to 1: with a = 5 and o = 10 the label is "1:2.00",
                // and with a = 10 and o = 5 it is "2.00:1" at 2 decimals.
                if (a <= o)
                {
                    ratio = 1  / a;
                    o = o * ratio;
                    labelString = "1:" + o.ToString("F" + ratioDecimals.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo);

                }  
                else
                {
                    ratio = 1 / o;
                    a = a * ratio;
                    labelString = a.ToString("F" + ratioDecimals.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo) + ":1";
                }

            }

            TextStyleTable textStyleTable;
            Autodesk.AutoCAD.GraphicsInterface.TextStyle acadTextStyle;
            // get the style now and copy it so it canbe transformed to the Mtext size etc.
            string textStyleName = "Standard";
            // The Standard text style is copied into a graphics text style at the label's height,
            // so that ExtentsBox can measure the string as it will be drawn.
            textStyleTable = (TextStyleTable)tr.GetObject(doc.Database.TextStyleTableId, OpenMode.ForRead);
            TextStyleTableRecord tstr = tr.GetObject(textStyleTable[textStyleName], OpenMode.ForRead) as TextStyleTableRecord;
            acadTextStyle = new Autodesk.AutoCAD.GraphicsInterface.TextStyle();
            acadTextStyle.BigFontFileName = tstr.BigFontFileName;
            acadTextStyle.FileName = tstr.FileName;
            acadTextStyle.TextSize = textControl.TextHeight;
            acadTextStyle.ObliquingAngle = tstr.ObliquingAngle;
            acadTextStyle.XScale = tstr.XScale;
            byte loadStyle = acadTextStyle.LoadStyleRec;
            double height = 0;
            double width = 0;

            textControl.Contents = labelString;
            // The width and height of the label string in drawing units, used below to place the
            // text beside the segment.
            Extents2d extents = acadTextStyle.ExtentsBox(labelString, true, true, null);
            height = extents.MaxPoint.Y - extents.MinPoint.Y;
            width = extents.MaxPoint.X - extents.MinPoint.X;

            CoordinateSystem3d ucs = doc.Editor.CurrentUserCoordinateSystem.CoordinateSystem3d;
            // Rotation is reset first, so repeated refreshes set the angle again instead of adding
            // to it.
            textControl.Rotation = 0;
            // Rotating about the origin also moves the text; the location is set afterwards, so
            // that shift is overwritten.
            Matrix3d rotationMatrix = Matrix3d.Rotation(slope, ucs.Zaxis, new Point3d(0, 0, 0));
            textControl.TransformBy(rotationMatrix);

            // The text is lifted 1.1 times its height off the line and moved back by half its
            // width along the line.
            height = height * 1.1;
            width = width / 2;

            double centerX = p2.X + p1.X;
            double centerY = p2.Y + p1.Y;
            centerX = centerX / 2;
            centerY = centerY / 2;
            // The offsets run along the line direction (cos, sin) and its normal (-sin, cos) from
            // the segment midpoint. Example: slope 0, midpoint (100, 50), width 4 and height 1
            // give a location of (98, 51.1).
            textControl.Location = new Point3d(centerX - height * Math.Sin(slope) - width * Math.Cos(slope), centerY + height * Math.Cos(slope) - width * Math.Sin(slope), 0);
        }

        public Labels()
        {
        }
    }
}
