/*
 * Serializes which AutoCAD entity handles a DTM has drawn for each draw type into one delimited
 * string, and parses that string back into a memento. Each section is a two-digit draw type code,
 * a pipe, then that type's payload, and sections are joined by the data splitter. Isolines are
 * always written first, followed by the memento's own draw type. ConvertFromString reads the
 * sections in order and overwrites only the memento fields that belong to the types it finds.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DTM.Save;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DTM.DTM.Save.DrawTypeSave
{
    class DrawTypeConverter
    {
        /// <summary>
        /// These markers separate sections, list items and key/value pairs; the reader splits on
        /// the same constants, so strings written with other markers will not parse.
        /// </summary>
        const string _drawTypeTypeSplitter = "&*TS*&";
        const string _drawTypeDataSplitter = "&*DS*&";
        const string _drawTypeSingleItemSplitter = "&*I2*&";
        const string _drawTypeKeyValueSplitter = "&*KV*&";
        /// <summary>
        /// The result is the whole builder text, so anything already in sb ends up before the draw
        /// type sections.
        /// </summary>
        public static string ConvertToString(MementoDtmObject memento, StringBuilder sb)
        {            
            // Distinct drops the second entry when the memento's draw type is itself Isolines, so
            // that type is written only once.
            var drawnTypes = new[] { DrawType.Isolines, memento.DrawTypeValue }.Distinct().ToArray();
            for (int i = 0; i < drawnTypes.Length; i++)
            {
                if (i > 0) sb.Append(_drawTypeDataSplitter);
                var drawType = drawnTypes[i];                
                // A type whose numeric value is 3 is written as "03|"; the reader depends on this
                // fixed three-character header.
                sb.Append(string.Format("{0:00}|", (int)drawType));                
                ConvertDrawnHandlesToString(drawType, memento, sb);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Types without handles (None, ConvexHull, Grid) and null collections leave a section with
        /// only its header, which the reader turns into an empty payload.
        /// </summary>
        private static void ConvertDrawnHandlesToString(DrawType drawType, MementoDtmObject dtm, StringBuilder sb)
        {
            switch (drawType)
            {
                case DrawType.None: break;
                case DrawType.Lines:
                    {
                        if (dtm.DrawnEntitiesLines == null) break;
                        DictionaryToString(dtm.DrawnEntitiesLines, sb);
                        break;
                    }
                case DrawType.Faces:
                case DrawType.PolyFaceMesh:
                    {
                        if (dtm.DrawnEntities == null) break;
                        DictionaryToString(dtm.DrawnEntities, sb);
                        break;
                    }
                // SubDMesh stores a single handle rather than a list.
                case DrawType.SubDMesh:
                    {
                        sb.Append(dtm.DMeshHandle);
                        break;
                    }
                case DrawType.ConvexHull: break;
                case DrawType.Grid: break;
                case DrawType.Isolines:
                    {
                        if (dtm.IsolinesHandleList == null) break;
                        for (int i = 0; i < dtm.IsolinesHandleList.Count; i++)
                        {
                            if (i > 0) sb.Append(_drawTypeSingleItemSplitter);
                            var handle = dtm.IsolinesHandleList[i];
                            sb.Append(handle);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Writes each entry as key, key/value marker, value, with the item marker between entries,
        /// in the dictionary's enumeration order; {5: 12, 7: 14} gives
        /// "5&amp;*KV*&amp;12&amp;*I2*&amp;7&amp;*KV*&amp;14".
        /// </summary>
        static void DictionaryToString<T,Q>(Dictionary<T,Q> handles, StringBuilder sb)
        {
            for (int i = 0; i < handles.Count; i++)
            {
                if (i > 0) sb.Append(_drawTypeSingleItemSplitter);
                var kvp = handles.ElementAt(i);
                sb.Append(kvp.Key);
                sb.Append(_drawTypeKeyValueSplitter);
                sb.Append(kvp.Value);
            }
        }

        public static void ConvertFromString(MementoDtmObject memento, string data)
        {
            // Empty sections are skipped, so an empty string leaves the memento untouched.
            var split = data.Split(new[] {_drawTypeDataSplitter},StringSplitOptions.RemoveEmptyEntries);
            foreach(var dataPart in split)
            {
                // The first two characters are the type code, index 2 is the pipe, and the payload
                // starts at index 3; a header-only section yields an empty payload.
                var drawType = (DrawType)int.Parse(dataPart.Substring(0,2));
                var s = dataPart.Substring(3);
                ConvertDrawnHandlesFromString(drawType, s, memento);
            }            
        }
        private static void ConvertDrawnHandlesFromString(DrawType drawType, string s, MementoDtmObject dtm)
        {
            switch (drawType)
            {
                case DrawType.None: break;
                case DrawType.Lines:
                    {
                        // Lines keys are parsed as long and values as int, while Faces and
                        // PolyFaceMesh use int keys and long values, matching the types the
                        // memento fields hold.
                        dtm.DrawnEntitiesLines = DictionaryToString<long,int>(s);
                        break;
                    }
                case DrawType.Faces:
                case DrawType.PolyFaceMesh:
                    {
                        dtm.DrawnEntities = DictionaryToString<int,long>(s);
                        break;
                    }
                case DrawType.SubDMesh:
                    {
                        dtm.DMeshHandle = long.Parse(s);                        
                        break;
                    }
                case DrawType.ConvexHull: break;
                case DrawType.Grid: break;
                case DrawType.Isolines:
                    {
                        // A fresh list replaces any earlier one; an empty payload gives an empty
                        // list rather than null.
                        dtm.IsolinesHandleList = new List<long>();
                        var split2 = s.Split(new[] { _drawTypeSingleItemSplitter },StringSplitOptions.RemoveEmptyEntries);
                        foreach (var dataPart2 in split2)
                        {
                            var handle = long.Parse(dataPart2);
                            dtm.IsolinesHandleList.Add(handle);                            
                        }                        
                        break;
                    }
            }
        }
        /// <summary>
        /// Parses the format written by the other DictionaryToString overload; Convert.ChangeType
        /// turns each text part into the requested key and value types, and Dictionary.Add throws
        /// if a key repeats.
        /// </summary>
        static Dictionary<T,Q> DictionaryToString<T,Q>(string data)
        {
            var dataSplit = data.Split(new[] { _drawTypeSingleItemSplitter }, StringSplitOptions.RemoveEmptyEntries);
            var dict = new Dictionary<T,Q>();
            foreach (var s in dataSplit)
            {
                var kvp = s.Split(new[] { _drawTypeKeyValueSplitter }, StringSplitOptions.RemoveEmptyEntries);                
                var key = (T)Convert.ChangeType(kvp[0],typeof(T));
                var value =(Q) Convert.ChangeType(kvp[1], typeof(Q));
                dict.Add(key, value);
            }
            return dict;
        }
    }
}
