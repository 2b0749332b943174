/*
 * Writes and reads one pipe as a subdictionary named by its id inside a given pipes dictionary.
 * Each pipe entry holds three Xrecords: "Data" (name, diameter, minimum slope, material), "Points"
 * (start and end) and "Parameters" (solid display values). It also holds a "Segments"
 * subdictionary with one numbered entry per segment, each with its own "Data" and "Points". Load
 * reads every value by position, so the order of values in Save and Load must be kept in step.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.Sewage.Pipe3dProfiles;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    class PipeNod
    {
        private Document doc { get; }

        public PipeNod(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Keys are read lazily during enumeration; a key that does not parse as an integer throws
        /// at that point.
        /// </summary>
        public virtual IEnumerable<int> GetAllIds(Transaction tr, DBDictionary dic)
        {
            foreach (var k in dic)
            {
                var id = int.Parse(k.Key);
                yield return id;
            }
        }

        public virtual Pipe Load(Transaction tr, DBDictionary pipesDic, int id)
        {
            // The pipe object is created before the lookup, but null is returned when no entry
            // exists for this id.
            var pipe = new Pipe(null);
            var pipeDic = pipesDic.OpenSubDictionary(tr, id.ToString());
            if (pipeDic == null)
                return null;
            var reader = pipeDic.OpenXrecordReader(tr, "Data");
            pipe.Id = id;
            // Indexes 0 to 3 follow the order in which Save writes name, diameter, minimum slope
            // and material.
            pipe.Name = reader.GetString(0);
            pipe.Diameter = reader.GetDouble(1);
            pipe.MinSlope = reader.GetDouble(2);
            pipe.Material = reader.GetString(3);

            // загружаем параметры телесного отображения
            reader = pipeDic.OpenXrecordReader(tr, "Parameters");
            pipe.Parameters.Diameter = reader.GetDouble(0);
            pipe.Parameters.DoublePipeDistance = reader.GetDouble(1);
            pipe.Parameters.Height = reader.GetDouble(2);
            // The profile is stored as an int and cast back to the enum, so the enum values must
            // not be renumbered.
            pipe.Parameters.Profile = (PipeProfile)reader.GetInt(3);
            pipe.Parameters.WallThickness = reader.GetDouble(4);

            var segmentsDic = pipeDic.OpenSubDictionary(tr, "Segments");
            var segmentsMap = new Dictionary<int, PipeSegment>();
            var numSegments = 0;
            // Segments are collected by their numeric key because the dictionary's order need not
            // follow numeric order. As strings, "10" sorts before "2".
            foreach (var k in segmentsDic)
            {
                numSegments++;
                var id2 = int.Parse(k.Key);
                var pipeSegment = new PipeSegment();
                segmentsMap.Add(id2, pipeSegment);
                var savedValuesDic = tr.GetObjectRead<DBDictionary>(k.Value);
                reader = savedValuesDic.OpenXrecordReader(tr, "Data");
                // Only slope (index 0) and bulge (index 3) are read; the lengths and arc flag
                // written at indexes 1, 2 and 4 are skipped.
                pipeSegment.ChangeSlope(reader.GetDouble(0));
                pipeSegment.Bulge = reader.GetDouble(3);

                var reader2 = savedValuesDic.OpenXrecordReader(tr, "Points");
                pipeSegment.Start = reader2.GetPoint3d(0).FromCADPoint();
                pipeSegment.End = reader2.GetPoint3d(1).FromCADPoint();
            }
            // Segments are added in key order 0 to n-1, as numbered by Save. A gap in the keys
            // raises KeyNotFoundException.
            for (var i = 0; i < numSegments; i++)
                pipe.AddPipeSegment(segmentsMap[i]);
            return pipe;
        }

        public virtual void Save(Transaction tr, DBDictionary pipesDic, Pipe pipe)
        {
            var savedValuesDic = pipesDic.OpenOrCreateSubDictionary(tr, pipe.Id.ToString());
            var builder = new ResultBufferBuilder().Add(pipe.Name).Add(pipe.Diameter).Add(pipe.MinSlope).Add(pipe.Material);
            savedValuesDic.SetXrecordData(tr, "Data", builder);

            // The pipe-level "Points" record is written, but Load does not read it back.
            builder = new ResultBufferBuilder().Add(pipe.Start.ToCADPoint()).Add(pipe.End.ToCADPoint());
            savedValuesDic.SetXrecordData(tr, "Points", builder);

            builder = new ResultBufferBuilder().Add(pipe.Parameters.Diameter).Add(pipe.Parameters.DoublePipeDistance).Add(pipe.Parameters.Height).Add((int)pipe.Parameters.Profile).Add(pipe.Parameters.WallThickness);
            savedValuesDic.SetXrecordData(tr, "Parameters", builder);

            // An existing "Segments" subdictionary is reused, so stale higher-numbered entries
            // stay unless the caller removed the pipe entry first.
            var segmentsDic = savedValuesDic.OpenOrCreateSubDictionary(tr, "Segments");
            var numSegments = 0;
            foreach (var segment in pipe.Segments)
            {
                // Segment keys are their position in pipe.Segments, starting at 0; Load relies on
                // this numbering.
                var savedValuesDic2 = segmentsDic.OpenOrCreateSubDictionary(tr, numSegments.ToString());
                builder =
                    new ResultBufferBuilder().Add(segment.Slope)
                        .Add(segment.Length2d)
                        .Add(segment.Length3d)
                        .Add(segment.Bulge)
                        .Add(segment.IsArc);
                savedValuesDic2.SetXrecordData(tr, "Data", builder);
                builder = new ResultBufferBuilder().Add(segment.Start.ToCADPoint()).Add(segment.End.ToCADPoint());
                savedValuesDic2.SetXrecordData(tr, "Points", builder);
                numSegments++;
            }
        }

        public virtual void Delete(Transaction tr, DBDictionary pipesDic, int pipeId)
        {
            // Removes the whole entry named by the pipe id from the dictionary, together with its
            // records and segments.
            pipesDic.Remove(pipeId.ToString());
        }
    }
}
