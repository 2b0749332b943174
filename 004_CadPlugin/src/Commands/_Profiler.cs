/*
 * Sends cross-section data stored in the drawing to an external profiler and writes the lines it
 * returns back as polylines. Invoke walks the cross-section entries of the named-object dictionary
 * in one transaction. It resolves each entry's station, offset, axis, start marker, road and
 * terrain polylines through stored hex handles, and groups the resulting ProfileData by axis in an
 * AxesGroup. The group is converted for the profiler, and only if that call returns true are
 * results copied back into the same group and drawn. DrawReturnedDataToDrawing reuses the map from
 * section index to dictionary id built during import, so every returned profile must carry an
 * index that was read in.
 */
namespace CadPlugin.Commands
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using CadPlugin.Common;
    using CadPlugin.Profilers;
    using Format066Holder;
    using Profiler;
    using Settings = Profiler.Settings;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal class _Profiler
    {
        /// <summary>
        /// Import fills two maps that live only for this call: axisNames, a per-axis-id cache of
        /// the axis name and its 2D offset, and stationQsectIds, the section index to dictionary id
        /// map used later for writing.
        /// </summary>
        public static void Invoke(Document document)
        {
            Document doc = document;
            Database database = doc.Database;

            Dictionary<int, Tuple<string, double>> axisNames = new Dictionary<int, Tuple<string, double>>();

            Dictionary<int, ObjectId> stationQsectIds = new Dictionary<int, ObjectId>();

            AxesGroup ag = new AxesGroup();
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                DBDictionary container = tr.GetObject(database.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                DBDictionary qsectSection = null;
                // Without this dictionary the loop is skipped, and an empty group is still
                // finished and handed to the profiler.
                if (container.Contains("C123_QSECT"))
                    qsectSection = tr.GetObject(container.GetAt("C123_QSECT"), OpenMode.ForRead) as DBDictionary;

                BlockTable blockTable = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modelspace = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                if (qsectSection != null)
                {
                    foreach (DBDictionaryEntry q in qsectSection)
                    {
                        // Step 1: Determine Qsection Index
                        int index;

                        // Entries whose key is not an integer are ignored; Add throws if two keys
                        // parse to the same number, for example "7" and "07".
                        if (!int.TryParse(q.Key, out index))
                            continue;

                        stationQsectIds.Add(index, q.Value);

                        DBDictionary qsec = tr.GetObject(q.Value, OpenMode.ForRead) as DBDictionary;

                        double stat, offs;
                        string axisName;

                        // The MORE record holds station, offset and axis name at positions 0 to 2;
                        // the casts throw if the stored value types differ.
                        Xrecord xrecord = tr.GetObject(qsec.GetAt("MORE"), OpenMode.ForRead) as Xrecord;
                        var data = xrecord.Data.AsArray();
                        stat = (double)data[0].Value;
                        offs = (double)data[1].Value;
                        axisName = (string)data[2].Value;

                        xrecord = tr.GetObject(qsec.GetAt("SECT_DATA"), OpenMode.ForRead) as Xrecord;
                        data = xrecord.Data.AsArray();
                        // SECT_DATA holds the axis id as a short at position 0; the double at
                        // position 2 goes unchanged into ProfileData, and position 1 is not read.
                        var axisId = (short)data[0].Value;
                        var qsectDesigner = (double)data[2].Value;
                        string axisName2 = "";

                        // Each axis id is resolved once. Its name comes from C123_AXIS/<id>/DATA
                        // position 2 and its 2D offset from C123_AXIS_DATA/<id>/AXIS2D position 0,
                        // both keyed by the id's decimal string.
                        if (!axisNames.ContainsKey(axisId))
                        {
                            DBDictionary c123_axes = tr.GetObject(container.GetAt("C123_AXIS"), OpenMode.ForRead) as DBDictionary;

                            DBDictionary axisDict = tr.GetObject(c123_axes.GetAt(axisId.ToString()), OpenMode.ForRead) as DBDictionary;
                            Xrecord data2 = tr.GetObject(axisDict.GetAt("DATA"), OpenMode.ForRead) as Xrecord;

                            DBDictionary c123_axes_data = tr.GetObject(container.GetAt("C123_AXIS_DATA"), OpenMode.ForRead) as DBDictionary;

                            DBDictionary axis_dict = tr.GetObject(c123_axes_data.GetAt(axisId.ToString()), OpenMode.ForRead) as DBDictionary;
                            Xrecord xrec3 = tr.GetObject(axis_dict.GetAt("AXIS2D"), OpenMode.ForRead) as Xrecord;
                            double axOffset2d = (double)xrec3.Data.AsArray()[0].Value;

                            axisNames.Add(axisId, new Tuple<string, double>((string)data2.Data.AsArray()[2].Value, axOffset2d));
                        }

                        // The section offset is shifted by the axis offset. Example: a stored
                        // offset of 1.5 on an axis with 2D offset 10.0 gives 11.5.
                        offs += axisNames[axisId].Item2;

                        // The profile keeps the axis name from MORE, while the axis group entry
                        // receives the name read from the axis dictionary.
                        axisName2 = axisNames[axisId].Item1;

                        // Step 2: determine object location
                        xrecord = tr.GetObject(qsec.GetAt("START_POS_MARKER"), OpenMode.ForRead) as Xrecord;
                        string handle = (string)xrecord.Data.AsArray()[0].Value;
                        // Handles are stored as hex strings, so "2A3" parses to 675. That value is
                        // turned back into an ObjectId to open the marker circle whose centre
                        // gives the section position.
                        long hexValue = long.Parse(handle, NumberStyles.AllowHexSpecifier);

                        Circle markerCircle = tr.GetObject(database.GetObjectId(false, new Handle(hexValue), 0), OpenMode.ForRead) as Circle;
                        Point3d circlePos = new Point3d(markerCircle.Center.X, markerCircle.Center.Y, markerCircle.Center.Z);

                        // Step 3: Determine road
                        List<Point3d> road = null;

                        // Road and terrain are optional, and their point lists stay null when
                        // absent; only vertex positions are copied, so any bulges are not carried
                        // over.
                        if (qsec.Contains("GRAD_0_ROAD_POLY"))
                        {
                            xrecord = tr.GetObject(qsec.GetAt("GRAD_0_ROAD_POLY"), OpenMode.ForRead) as Xrecord;
                            handle = (string)xrecord.Data.AsArray()[0].Value;
                            hexValue = long.Parse(handle, NumberStyles.AllowHexSpecifier);
                            Polyline poly = tr.GetObject(database.GetObjectId(false, new Handle(hexValue), 0), OpenMode.ForRead) as Polyline;
                            road = new List<Point3d>();
                            for (int i = 0; i < poly.NumberOfVertices; i++)
                                road.Add(poly.GetPoint3dAt(i));
                        }

                        // Step 4: Determine terrain
                        List<Point3d> terrainLineData = null;
                        // This default style applies when no terrain polyline exists; otherwise it
                        // is replaced by position 6 of the terrain's child DATA record.
                        string styleName = "ground";

                        if (qsec.Contains("TERR_0_POLY"))
                        {
                            xrecord = tr.GetObject(qsec.GetAt("TERR_0_POLY"), OpenMode.ForRead) as Xrecord;
                            handle = (string)xrecord.Data.AsArray()[0].Value;
                            hexValue = long.Parse(handle, NumberStyles.AllowHexSpecifier);
                            Polyline terrain = tr.GetObject(database.GetObjectId(false, new Handle(hexValue), 0), OpenMode.ForRead) as Polyline;
                            terrainLineData = new List<Point3d>();

                            for (int i = 0; i < terrain.NumberOfVertices; i++)
                                terrainLineData.Add(terrain.GetPoint3dAt(i));

                            DBDictionary childes = tr.GetObject(qsec.GetAt("CHILD_DATA_TERR_0"), OpenMode.ForRead) as DBDictionary;
                            xrecord = tr.GetObject(childes.GetAt("DATA"), OpenMode.ForRead) as Xrecord;
                            styleName = (string)xrecord.Data.AsArray()[6].Value;
                        }

                        ProfileData pd = new ProfileData(
                            offs,
                            axisName,
                            index,
                            qsectDesigner,
                            terrainLineData,
                            styleName,
                            road,
                            "",
                            circlePos,
                            stat
                        );

                        // AddAxis runs before GetAxis, so the axis exists when the profile is
                        // attached to it.
                        ag.AddAxis(axisId, axisName2);
                        ag.GetAxis(axisId).AddProfile(pd);
                    }
                }

                // FinishImport runs once, after all sections are added and before the group is
                // converted for the profiler.
                ag.FinishImport();

                tr.Commit();
            }

            string x = document.Name;
            // Keeps only the file name, so "D:\work\site.dwg" becomes "site.dwg"; with no
            // separator, LastIndexOf returns -1 and the whole name is kept.
            x = x.Substring(x.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);

            AxesHolder agg = CadProfilerDataAdapter.CADInterfaceToProfilerInterface(ag);
            ProgramType programType = ProgramType.AUTOCAD;

            // When this returns false, Invoke ends without touching the drawing again.
            if (!Program.TestStartProfilerExternally(x, agg, programType))
                return;

            Dictionary<int, Dictionary<int, string>> labelData = new Dictionary<int, Dictionary<int, string>>();
            // These two levels from the settings are excluded when polylines are drawn.
            int groundLevel = Settings.AppSettings.GroundlevelDefaultLevel;
            int cotrLevel = Settings.AppSettings.CrownOfTheRoadDefaultLevel;

            // Results are copied into ag, the same object whose profiles carry the indexes stored
            // in stationQsectIds.
            CadProfilerDataAdapter.UpdateAxesFromProfiler(agg, ag);

            DrawReturnedDataToDrawing(document, stationQsectIds, ag, labelData, groundLevel, cotrLevel);
        }

        /// <summary>
        /// For every returned line of every profile, draws one polyline per level. It reuses the
        /// polyline recorded for that level in the section's PROFILER_POLYLINES dictionary while
        /// that polyline still exists; otherwise it creates a new one and records its handle. All
        /// database writes share one transaction, and the collected entities are applied by helper
        /// only after the commit.
        /// </summary>
        private static void DrawReturnedDataToDrawing(
            Document doc,
            Dictionary<int, ObjectId> stationQsectIds,
            AxesGroup ag,
            Dictionary<int, Dictionary<int, string>> labelData,
            int groundLevel,
            int cotrLevel
        )
        {
            AxisEntities helper = new AxisEntities();

            using (TransactionWrapper tr = doc.StartTransaction())
            {
                foreach (int i in ag.GetAxesIndexes())
                {
                    // labelData collects, per axis index, the first name seen for each drawn
                    // level.
                    labelData.Add(i, new Dictionary<int, string>());

                    SingleAxis ax = ag[i];

                    foreach (ProfileData pd in ax.GetAllProfiles())
                    {
                        // The lookup throws if a profile's index was not imported, since
                        // stationQsectIds holds only indexes read in Invoke.
                        ObjectId qSectId = stationQsectIds[pd.Index];

                        DBDictionary qsectData = tr.GetObjectWrite<DBDictionary>(qSectId, false);

                        DBDictionary dbData;
                        string sectProfPolylDict = "PROFILER_POLYLINES";

                        // The sub-dictionary is created on first use and must be registered with
                        // the transaction so it is added to the database.
                        if (qsectData.Contains(sectProfPolylDict))
                            dbData = tr.GetObjectWrite<DBDictionary>(qsectData.GetAt(sectProfPolylDict), false);
                        else
                        {
                            dbData = new DBDictionary();
                            qsectData.SetAt(sectProfPolylDict, dbData);

                            tr.Tr.AddNewlyCreatedDBObject(dbData, add: true);
                        }

                        if (pd.OtherPoints != null)
                        {
                            foreach (var otherData in pd.OtherPoints)
                            {
                                // Empty point sets and the two default levels are skipped, so no
                                // polyline or record is made for them.
                                if (otherData.Points.Count == 0) continue;

                                if (otherData.Level == groundLevel || otherData.Level == cotrLevel)
                                    continue;

                                int lv = otherData.Level;

                                if (!labelData[i].ContainsKey(lv))
                                    labelData[i].Add(lv, otherData.Name);

                                // The level is right-aligned in two characters: level 5 gives
                                // "123_Qschnitt_KZ_ 5" and level 12 gives "123_Qschnitt_KZ_12";
                                // the layer is created if missing.
                                string layerName = "123_Qschnitt_KZ_" + $"{lv,2}";
                                ObjectId layerId = CADLayerHelper.AddLayerIfDoesntExist(doc.Database, layerName);

                                bool foundExistingDef = false;

                                string key = lv.ToString();
                                ObjectId tid;

                                // The record keyed by the level's decimal string holds the
                                // polyline handle as a hex string at position 0.
                                if (dbData.Contains(key))
                                {
                                    foundExistingDef = true;
                                    Xrecord xrec = tr.GetObjectRead<Xrecord>(dbData.GetAt(key), false);
                                    string handle = (string)xrec.Data.AsArray()[0].Value;
                                    long hexValue = long.Parse(handle, NumberStyles.AllowHexSpecifier);
                                    tid = doc.Database.GetObjectId(false, new Handle(hexValue), 0);
                                }
                                else
                                    tid = default(ObjectId);

                                Polyline pl;

                                // A stored handle whose polyline was erased counts as missing. A
                                // new polyline is then created, and the record below is rewritten
                                // with its handle, SetAt replacing the old entry.
                                if (!tid.IsNull && !tid.IsErased)
                                {
                                    pl = tr.GetObjectWrite<Polyline>(tid, false);
                                    // Reset with reuse false and zero vertices clears the old
                                    // points, so the returned points replace rather than extend
                                    // the line.
                                    pl.Reset(false, 0);
                                }
                                else
                                {
                                    foundExistingDef = false;
                                    pl = tr.CreateEntity<Polyline>(null);
                                }

                                pl.SetLayerId(layerId, false);
                                // Points are reduced to 2D, so their Z values are dropped.
                                pl.AddPoints(otherData.Points.Select(x => x.To2d()).ToArray());

                                if (!foundExistingDef)
                                {
                                    // The record stores the new polyline's handle, the line name
                                    // and two empty strings, in that order.
                                    string profZh1Val = pl.ObjectId.Handle.ConvertToString();
                                    string profZh2Val = otherData.Name;
                                    string profZh3Val = "";
                                    string profZh4Val = "";

                                    ResultBufferBuilder b = new ResultBufferBuilder();
                                    b.Add(new[] { CADTypedValueHelpers.Create(profZh1Val) })
                                        .Add(new[] { CADTypedValueHelpers.Create(profZh2Val) })
                                        .Add(new[] { CADTypedValueHelpers.Create(profZh3Val) })
                                        .Add(new[] { CADTypedValueHelpers.Create(profZh4Val) });

                                    Xrecord xRec = new Xrecord();
                                    xRec.Data = b.GetResultBuffer();

                                    dbData.SetAt(key, xRec);
                                    tr.Tr.AddNewlyCreatedDBObject(xRec, add: true);
                                }

                                // Every drawn polyline, reused or new, is registered with the
                                // helper together with its axis and profile.
                                helper.Add(ax, pd, otherData, pl.ObjectId);
                            }
                        }
                    }
                }

                tr.Commit();
            }

            // Runs after the commit, outside the transaction, on everything collected above.
            helper.ApplyDataToExistingAxes();
        }
    }
}
