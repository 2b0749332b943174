/*
 * Maps a Pipe to and from a sub-dictionary keyed by pipe id inside a pipes dictionary. Each entry
 * holds Data, Points and Parameters Xrecords, plus a Segments sub-dictionary with one numbered
 * sub-dictionary per segment that has its own Data and Points. Load reads fields by position, so
 * the order of Add calls in Save fixes the layout that the readers depend on. InputPipeNod uses
 * this class for its Pipes store, and the members are virtual.
 */
using CadPlugin.Sewage.Pipe3dProfiles;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    internal class PipeNod
    {
        private Document doc { get; }

        public PipeNod(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Every key of the given dictionary is treated as a pipe id, and a non-numeric key makes
        /// int.Parse throw.
        /// </summary>
        public virtual IEnumerable<int> GetAllIds(Transaction tr, DBDictionary dic)
        {
            foreach (DBDictionaryEntry entry in dic)
            {
                var id = int.Parse(entry.Key);
                yield return id;
            }
        }

        public virtual Pipe Load(Transaction tr, DBDictionary pipesDic, int id)
        {
            Pipe pipe = new Pipe();

            // Returns null when no entry exists for the id.
            DBDictionary subDic = pipesDic.OpenSubDictionary(tr, id.ToString());
            if (subDic == null) return null;

            // Data holds name, diameter, minimum slope and material at indexes 0 to 3, in the
            // order Save adds them.
            XrecordReader reader = subDic.OpenXrecordReader(tr, "Data");
            pipe.Id = id;
            pipe.Name = reader.GetString(0);
            pipe.Diameter = reader.GetDouble(1);
            pipe.MinSlope = reader.GetDouble(2);
            pipe.Material = reader.GetString(3);

            reader = subDic.OpenXrecordReader(tr, "Parameters");
            pipe.Parameters.Diameter = reader.GetDouble(0);
            pipe.Parameters.DoublePipeDistance = reader.GetDouble(1);
            pipe.Parameters.Height = reader.GetDouble(2);
            pipe.Parameters.Profile = (PipeProfile)reader.GetInt(3);
            pipe.Parameters.WallThickness = reader.GetDouble(4);
            // If index 5 cannot be read as an integer for any reason, such as a shorter record,
            // PipeType falls back to the enum default instead of failing the load.
            try
            {
                pipe.Parameters.PipeType = (G200_Kantentyp)reader.GetInt(5);
            }
            catch
            {
                pipe.Parameters.PipeType = default(G200_Kantentyp);
            }
            // Index 6 is read only when Parameters holds more than six values; otherwise
            // Entwaesserungsart keeps the value the new Pipe starts with.
            if (reader.DataCount > 6)
                pipe.Entwaesserungsart = (PipeWaterType)reader.GetInt(6);

            var segmentsDic = subDic.OpenSubDictionary(tr, "Segments");
            Dictionary<int, PipeSegment> newSegments = new Dictionary<int, PipeSegment>();
            int segments = 0;
            // Segments are first collected by their numeric key so they can be added by number
            // instead of in enumeration order, where "10" may come before "2".
            foreach (DBDictionaryEntry entry in segmentsDic)
            {
                segments++;
                int segmentId = int.Parse(entry.Key);
                PipeSegment segment = new PipeSegment();
                newSegments.Add(segmentId, segment);

                var segmentDic = tr.GetObjectRead<DBDictionary>(entry.Value);

                reader = segmentDic.OpenXrecordReader(tr, "Data");
                // Of the five Data values, only the slope at index 0 (through ChangeSlope) and the
                // bulge at index 3 are read back.
                segment.ChangeSlope(reader.GetDouble(0));
                segment.Bulge = reader.GetDouble(3);

                reader = segmentDic.OpenXrecordReader(tr, "Points");
                segment.Start = reader.GetPoint3d(0).FromCADPoint();
                segment.End = reader.GetPoint3d(1).FromCADPoint();
            }

            // This expects keys 0 to n-1, as Save writes them; a gap in the numbering makes the
            // lookup throw KeyNotFoundException.
            for (int i = 0; i < segments; i++)
                pipe.AddPipeSegment(newSegments[i]);

            return pipe;
        }

        public virtual void Save(Transaction tr, DBDictionary pipesDic, Pipe pipe)
        {
            var subDic = pipesDic.OpenOrCreateSubDictionary(tr, pipe.Id.ToString());

            // The order of these Add calls must match the indexes Load reads.
            var rab = new ResultBufferBuilder()
                .Add(pipe.Name)
                .Add(pipe.Diameter)
                .Add(pipe.MinSlope)
                .Add(pipe.Material);
            subDic.SetXrecordData(tr, "Data", rab);

            rab = new ResultBufferBuilder()
                .Add(pipe.Start.ToCADPoint())
                .Add(pipe.End.ToCADPoint());
            subDic.SetXrecordData(tr, "Points", rab);

            // Enums are stored as ints, and Load casts them back at indexes 3, 5 and 6.
            rab = new ResultBufferBuilder()
                .Add(pipe.Parameters.Diameter)
                .Add(pipe.Parameters.DoublePipeDistance)
                .Add(pipe.Parameters.Height)
                .Add((int)pipe.Parameters.Profile)
                .Add(pipe.Parameters.WallThickness)
                .Add((int)pipe.Parameters.PipeType)
                .Add((int)pipe.Entwaesserungsart);
            subDic.SetXrecordData(tr, "Parameters", rab);

            var segmentsDic = subDic.OpenOrCreateSubDictionary(tr, "Segments");
            int segments = 0;
            foreach (PipeSegment segment in pipe.Segments)
            {
                // Segments get keys 0, 1, 2 and so on, in the order pipe.Segments enumerates them,
                // and Load later uses that order.
                var segmentDic = segmentsDic.OpenOrCreateSubDictionary(tr, segments.ToString());

                rab = new ResultBufferBuilder()
                    .Add(segment.Slope)
                    .Add(segment.Length2d)
                    .Add(segment.Length3d)
                    .Add(segment.Bulge)
                    .Add(segment.IsArc);
                segmentDic.SetXrecordData(tr, "Data", rab);

                rab = new ResultBufferBuilder()
                    .Add(segment.Start.ToCADPoint())
                    .Add(segment.End.ToCADPoint());
                segmentDic.SetXrecordData(tr, "Points", rab);

                segments++;
            }
        }

        /// <summary>
        /// Removes the pipe's whole sub-dictionary, including its segments.
        /// </summary>
        public virtual void Delete(Transaction tr, DBDictionary pipesDic, int pipeId)
        {
            pipesDic.Remove(pipeId.ToString());
        }
    }
}
