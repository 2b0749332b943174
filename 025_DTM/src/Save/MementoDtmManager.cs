using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Save
{
    /// <summary>
    /// Класс упаковки списка объектов в строку и распаковки из нее
    /// </summary>
    public class MementoDtmManager
    {
        public string Data;

        private const string _fieldDevider = "@(^)F@(^)";
        private const string _arrayDevider = "@$&^A@$&^";

        private StringBuilder _sb;
        
        public List<MementoDtmObject> MementoObjectList;

        public string ActiveDtmName;

        /// <summary>
        /// Format: each object's data followed by the array separator, then the field separator,
        /// then the active name.
        /// </summary>
        public void ConvertToString()
        {
            _sb = new StringBuilder();
            foreach (var obj in MementoObjectList)
            {
                obj.ConvertToString();
                _sb.Append(obj.Data);
                _sb.Append(_arrayDevider);
            }
            _sb.Append(_fieldDevider);
            _sb.Append(ActiveDtmName);
            Data = _sb.ToString();
        }

        public void ConvertFromString()
        {
            MementoObjectList = new List<MementoDtmObject>();
            // Empty parts are kept, so an empty object list or an empty ActiveDtmName still
            // yields two elements. An object whose data contains a separator string splits
            // incorrectly.
            var v = Data.Split(new string[] { _fieldDevider }, StringSplitOptions.None);
            var s = v[0].Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var t in s)
            {
                var d = new MementoDtmObject();
                d.Data = t;
                d.ConvertFromString();
                MementoObjectList.Add(d);
            }
            ActiveDtmName = v[1];
        }
    }
    public class MementoXmlData
    {
        public Dictionary<int, Point3d> Vertices;
        public Dictionary<int, TriangleDtm> Triangles;
        public string Name;
    }
}
