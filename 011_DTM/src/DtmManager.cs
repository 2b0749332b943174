/*
 * Holds a single shared set of terrain surface objects (DtmObject), one of which is active, and
 * forwards nearly every operation to that active object. It also persists the whole set:
 * GetMemento gathers each object's state, SaveToResBuf turns it into a string, then a stream, then
 * an AutoCAD ResultBuffer, and UpdateXrecord stores that in an Xrecord in the drawing's named
 * objects dictionary. ReadXrecord and NewFromResBuf reverse that chain, and LoadFromDB swaps the
 * result in as the shared instance. XML and REB import and export go through their own memento
 * classes. Initialize, AddDtm, SelectActiveDtm or an import must set an active object before any
 * forwarding member is used, because calling through a null _activeDtm throws
 * NullReferenceException.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using DTM.Save;
using Utility;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DTM
{
    public class DtmManager
    {
        /// <summary>
        /// Replaced wholesale by LoadFromDB, and set to null there when the drawing has no stored
        /// record.
        /// </summary>
        private static DtmManager _instance;

        /// <summary>
        /// Builds the manager on first access, including after LoadFromDB has left _instance null.
        /// The constructor is private, but NewFromResBuf still builds separate managers through it.
        /// </summary>
        public static DtmManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DtmManager();
                }

                return _instance;
            }
        }

        #region Get/Set
        /// <summary>
        /// Reads and writes the active object's list directly, so it fails when no DTM is active,
        /// for example after the last one is deleted.
        /// </summary>
        public List<List<Point2d>> InnerBoundaryList 
        {
            get
            {
                return _activeDtm.InnerBoundaryList;
            }
            set
            {
                _activeDtm.InnerBoundaryList = value;
            }
        }
        public List<List<Point2d>> OuterBoundaryList 
        {
            get
            {
                return _activeDtm.OuterBoundaryList;
            }
            set
            {
                _activeDtm.OuterBoundaryList = value;
            }
        }
        public List<Point3d> SelectedPointsList 
        {
            get
            {
                return _activeDtm.SelectedPointsList;
            }
            set
            {
                _activeDtm.SelectedPointsList = value;
            }
        }
        public List<LineInfo3D> SelectedBreaklinesList
        {
            get
            {
                return _activeDtm.SelectedBreaklinesList;
            }
            set
            {
                _activeDtm.SelectedBreaklinesList = value;
            }
        }
        /// <summary>
        /// Reaches the active object's _drawType field rather than a property.
        /// </summary>
        public DrawType DrawTypeValue
        {
            get
            {
                return _activeDtm._drawType;
            }
            set
            {
                _activeDtm._drawType = value;
            }
        }

        public DtmObject ActiveDtm { get => _activeDtm; set => _activeDtm = value; }
        #endregion

        public void DelaunayTriangulation()       
        {
            _activeDtm.DelaunayTriangulation();
        }


        public void Draw()
        {
            _activeDtm.Draw();
        }

        public void Drape()
        {
            _activeDtm.Drape();
        }

        public void FlipEdge()
        {
            _activeDtm.FlipEdge();
        }

        public void CreateSlope()
        {
            _activeDtm.CreateSlope();
        }

        public void MarkLine()
        {
            _activeDtm.MarkLine();
        }

        public void MarkIsolinePoint()
        {
            _activeDtm.MarkIsolinePoint();
        }


        public void PointNumbering()
        {
            _activeDtm.PointNumbering();
        }

        public void FaceNumbering()
        {
            _activeDtm.FaceNumbering();
        }

        public void TriangleSidesLengthMarking()
        {
            _activeDtm.TriangleSidesLengthMarking();
        }

        public void TriangleAreaMarking()
        {
            _activeDtm.TriangleAreaMarking();
        }

        public void TriangleSlopeMarkingText()
        {
            _activeDtm.TriangleSlopeMarking(textMarking: true, colorMarking: false);
        }

        public void TriangleSlopeMarkingColor()
        {
            _activeDtm.TriangleSlopeMarking(textMarking: false, colorMarking: true);
        }

        /// <summary>
        /// Takes the first DTM whose name matches, which can be the active one itself. An unknown
        /// name returns silently, while DtmIntersection and CalculateMass throw.
        /// </summary>
        public void TriangleMiddleHeightMark(string secondDtm)
        {
            var dtm = _dtmList.FirstOrDefault(x => x.Name == secondDtm);
            if (dtm == null)
                return;
            _activeDtm.TriangleMiddleHeightMark(dtm);
        }

        /// <summary>
        /// Linear search in list order; with duplicate names only the first match is used, and no
        /// match throws.
        /// </summary>
        public void DtmIntersection(string secondDtm)
        {
            foreach (DtmObject d in _dtmList)
            {
                if (d.Name == secondDtm)
                {
                    _activeDtm.DtmIntersection(d);
                    return;
                }
            }
            throw new System.Exception("Can't find second DTM!");
        }

        public void CalculateMass(string secondDtm)
        {
            foreach (DtmObject d in _dtmList)
            {
                if (d.Name == secondDtm)
                {
                    _activeDtm.CalculateMass(d);
                    return;
                }
            }
            throw new System.Exception("Can't find second DTM!");
        }

        /// <summary>
        /// Null until Initialize, AddDtm, SelectActiveDtm, SetMemento or an import assigns it, and
        /// null again once DeleteActiveDtm removes the last DTM.
        /// </summary>
        DtmObject _activeDtm;

        List<DtmObject> _dtmList = new List<DtmObject>();

        private DtmManager()
        {
        }

        /// <summary>
        /// Creates "dtm1" only when nothing is active, so repeated calls do nothing; after the list
        /// has been emptied, a call creates a fresh "dtm1".
        /// </summary>
        public void Initialize()
        {
            if (_activeDtm == null)
            {
                _activeDtm = new DtmObject();
                _activeDtm.Name = "dtm1";
                _dtmList.Add(_activeDtm);
            }
        }

        /// <summary>
        /// Appends and activates without checking for a duplicate name; only ImportXml renames
        /// clashes.
        /// </summary>
        public void AddDtm(DtmObject dtmObject)
        {
            _activeDtm = dtmObject;
            _dtmList.Add(dtmObject);
        }

        /// <summary>
        /// Index follows insertion order, as in GetDtmListInfo; an out-of-range index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SelectActiveDtm(int index)
        {
            _activeDtm = _dtmList[index];
        }

        public void RenameActiveDtm(string name)
        {
            _activeDtm.Name = name;
        }

        /// <summary>
        /// After removal the first remaining DTM becomes active, not the neighbour of the deleted
        /// one.
        /// </summary>
        public void DeleteActiveDtm()
        {
            _dtmList.Remove(_activeDtm);
            if (_dtmList.Count > 0)
            {
                _activeDtm = _dtmList[0];
            }
            else
            {
                _activeDtm = null;
            }
        }

        /// <summary>
        /// Counts are 0 when an object's Vertices or Triangles collection is null, for example
        /// before triangulation.
        /// </summary>
        public List<DtmObjectInfo> GetDtmListInfo()
        {
            List<DtmObjectInfo> dtms = new List<DtmObjectInfo>();

            foreach (DtmObject d in _dtmList)
            {
                DtmObjectInfo info = new DtmObjectInfo();
                info.Name = d.Name;
                info.NumberOfVertices = d.Vertices != null ? d.Vertices.Count : 0;
                info.NumberOfTriangles = d.Triangles != null ? d.Triangles.Count : 0;
                dtms.Add(info);
            }

            return dtms;
        }

        /// <summary>
        /// kMyData is the key in the named objects dictionary; appName is passed to the
        /// ResultBuffer converter.
        /// </summary>
        static string kMyData = "123DTM";
        static string appName = "DTMENTRY";

        /// <summary>
        /// Writes "-1" as the active name when none is active, so on restore no DTM matches unless
        /// one is named "-1".
        /// </summary>
        private MementoDtmManager GetMemento()
        {
            List<MementoDtmObject> list = new List<MementoDtmObject>();

            foreach (DtmObject d in _dtmList)
            {
                list.Add(d.GetMemento());
            }

            MementoDtmManager mdm = new MementoDtmManager();
            mdm.MementoObjectList = list;
            mdm.ActiveDtmName = _activeDtm != null ? _activeDtm.Name : "-1";

            return mdm;
        }

        /// <summary>
        /// Each restored object passes through AddDtm and so becomes active in turn. The name match
        /// then overrides this: with duplicate names the last match wins, and with no match the
        /// last restored object stays active.
        /// </summary>
        private void SetMemento(MementoDtmManager memento)
        {
            foreach (MementoDtmObject mdo in memento.MementoObjectList)
            {
                DtmObject d = new DtmObject();
                d.SetMemento(mdo);
                AddDtm(d);
            }

            foreach (var d in _dtmList)
            {
                if (d.Name == memento.ActiveDtmName)
                {
                    _activeDtm = d;
                }
            }
        }

        /// <summary>
        /// Each call serialises the current state into a new Xrecord and stores it under kMyData,
        /// replacing any earlier entry with SetAt; the change takes effect only when the
        /// transaction commits.
        /// </summary>
        public void UpdateXrecord()
        {
            Editor ed = Helper.editor;
            Database db = Helper.database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary dict = (DBDictionary)tr.GetObject(
                   db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (dict.Contains(kMyData))
                {
                    Xrecord myData = (Xrecord)tr.GetObject(
                      dict.GetAt(kMyData),
                      OpenMode.ForRead
                    );
                    Xrecord xrecord = new Xrecord();
                    xrecord.Data = SaveToResBuf();

                    dict.UpgradeOpen();
                    dict.SetAt(kMyData, xrecord);
                    tr.AddNewlyCreatedDBObject(xrecord, true);
                    xrecord.Dispose();
                }
                else
                {
                    Xrecord xrecord = new Xrecord();
                    xrecord.Data = SaveToResBuf();

                    dict.UpgradeOpen();
                    dict.SetAt(kMyData, xrecord);
                    xrecord.Dispose();
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// ConvertToString must run before Data is read, since it is what fills memento.Data.
        /// </summary>
        public ResultBuffer SaveToResBuf()
        {
            MementoDtmManager memento = GetMemento();
            memento.ConvertToString();
            string stat = memento.Data;
            ResultBuffer rb;
            using (var ms = GenerateMemoryStreamFromString(stat))
            {
                rb = ResultBufferConverter.StreamToResBuf(ms, appName);
            }
            return rb;
        }

        /// <summary>
        /// The writer is flushed but not disposed, because disposing a StreamWriter closes the
        /// underlying stream. Position is reset to 0 so the converter reads from the start.
        /// </summary>
        public MemoryStream GenerateMemoryStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Reads from the stream's current position to its end, using StreamReader's default UTF-8
        /// detection.
        /// </summary>
        public static string GenerateStringFromMemoryStream(MemoryStream ms)
        {
            var reader = new StreamReader(ms);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Replaces the shared instance; when no record exists it becomes null, and the next
        /// Instance access creates an empty manager.
        /// </summary>
        public static void LoadFromDB()
        {
            _instance = ReadXrecord();
        }

        /// <summary>
        /// Returns null when the dictionary has no kMyData entry.
        /// </summary>
        public static DtmManager ReadXrecord()
        {
            Editor ed = Helper.editor;
            Database db = Helper.database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary dict = (DBDictionary)tr.GetObject(
                   db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (dict.Contains(kMyData))
                {
                    Xrecord myData = (Xrecord)tr.GetObject(
                      dict.GetAt(kMyData),
                      OpenMode.ForRead
                    );
                    return NewFromResBuf(myData.Data);
                }
                return null;
            }
        }

        /// <summary>
        /// Inverse of SaveToResBuf; the returned manager is independent of _instance until
        /// LoadFromDB assigns it.
        /// </summary>
        public static DtmManager NewFromResBuf(ResultBuffer resBuf)
        {
            var ms = ResultBufferConverter.ResBufToStream(resBuf);
            string myString = GenerateStringFromMemoryStream(ms);

            MementoDtmManager memento = new MementoDtmManager();
            memento.Data = myString;
            memento.ConvertFromString();

            DtmManager dtm = new DtmManager();
            dtm.SetMemento(memento);

            return dtm;
        }

        /// <summary>
        /// Exports every DTM in the list, not only the active one.
        /// </summary>
        public void ExportXml(string filePath, string documentPath)
        {
            MementoXml memento = new MementoXml();
            memento.ConvertToXml(filePath, documentPath, _dtmList);
        }

        /// <summary>
        /// ConvertFromXml fills breaklines through the ref argument. Names are adjusted before
        /// objects are created, and each imported object becomes active in turn, so the last one
        /// ends up active.
        /// </summary>
        public void ImportXml(string filePath, ref List<List<Point3d>> breaklines)
        {
            MementoXml memento = new MementoXml();
            memento.ConvertFromXml(filePath, ref breaklines);
            AdjustNaming(memento.MementoXmlDataList);
            foreach (MementoXmlData mdo in memento.MementoXmlDataList)
            {
                _activeDtm = new DtmObject();
                _dtmList.Add(_activeDtm);
                _activeDtm.SetMementoXml(mdo);
            }
        }

        /// <summary>
        /// Applies one common suffix to the whole imported batch. Example: existing "dtm1" and
        /// imported "dtm1" and "a" give a clash at index 0; index 1 gives "dtm1_1" and "a_1",
        /// neither exists, so both are renamed. Imported names are checked only against existing
        /// DTMs, not against each other.
        /// </summary>
        private void AdjustNaming(List<MementoXmlData> data)
        {
            // Find all unqiue names
            var hash = new HashSet<string>(_dtmList.Select(x => x.Name).Distinct());

            int index = 0;
            string prefix = "_";
            // The lambda captures index, so incrementing it changes every name it produces.
            Func<string, string> createName = s =>
                index == 0 ? s : $"{s}{prefix}{index}";

            var oldToNewName = new Dictionary<string, string>();

            // Ends once no candidate name is in the finite set of existing names.
            while (true)
            {
                var anyExist = data.Any(x =>
                {
                    var n = createName(x.Name);
                    return hash.Contains(n);
                });
                if (!anyExist)
                {
                    foreach (var d in data)
                    {
                        var newName = createName(d.Name);
                        oldToNewName[d.Name] = newName;
                        d.Name = newName;
                    }
                    break;
                }
                index++;
            }

            // Reports renames only when a suffix was needed; when index is 0 all names are kept.
            if (index > 0)
            {
                var message = "DTM Import names changed: \n" +
                    string.Join("\n", oldToNewName.Select(x => x.Key + " => " + x.Value));

                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(message);
            }
        }

        /// <summary>
        /// Builds settings from all DTMs, which ExportReb then takes.
        /// </summary>
        public RebExportSettings ExportRebPrepare()
        {
            return MementoReb.PrepareSettings(_dtmList);
        }

        public void ExportReb(string filePath, RebExportSettings settings)
        {
            MementoReb memento = new MementoReb();
            memento.ConvertToReb(filePath, _dtmList, settings);
        }

        /// <summary>
        /// Unlike ImportXml, no renaming is done; each imported object becomes active in turn,
        /// leaving the last one active.
        /// </summary>
        public void ImportReb(string filePath)
        {
            MementoReb memento = new MementoReb();
            memento.ConvertFromReb(filePath);

            foreach (MementoRebData mdo in memento.MementoRebDataList)
            {
                _activeDtm = new DtmObject();
                _dtmList.Add(_activeDtm);
                _activeDtm.SetMementoReb(mdo);
            }
        }

        /// <summary>
        /// Forwards to the active DTM only.
        /// </summary>
        public void ExportReadable()
        {
            _activeDtm.ExportReadable();
        }
    }
}
