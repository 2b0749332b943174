/*
 * Maps a Shaft to and from a sub-dictionary keyed by shaft id. A Fake entry marks a
 * ConnectionStartShaft, and a Kind entry holds that shaft's option code. Every shaft stores a Data
 * Xrecord of nine positional values and a Points Xrecord with its two centre points. Save adds the
 * values in the order Load reads them. StartShaftConnectionNod reuses this class to keep each
 * pipe's start shaft.
 */
using Isybau2015.Isybau2015.ReferenceTableEnums;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    internal class ShaftNod
    {
        private Document doc { get; }

        public ShaftNod(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Each key is parsed as a shaft id, and a non-numeric key makes int.Parse throw.
        /// </summary>
        public IEnumerable<int> GetAllIds(Transaction tr, DBDictionary dic)
        {
            foreach (DBDictionaryEntry entry in dic)
            {
                var id = int.Parse(entry.Key);
                yield return id;
            }
        }

        public Shaft Load(Transaction tr, DBDictionary shaftsDic, int id)
        {
            // Returns null when no entry exists for the id.
            DBDictionary subDic = shaftsDic.OpenSubDictionary(tr, id.ToString());
            if (subDic == null) return null;

            Shaft shaft;
            // Only the presence of Fake decides the type; its content is never read.
            if (subDic.Contains("Fake"))
                shaft = new ConnectionStartShaft();
            else
                shaft = new Shaft();
            ConnectionStartShaft c = shaft as ConnectionStartShaft;
            if (c != null)
            {
                // Without a Kind record the kind defaults to HR. With one, First throws if no
                // option has the stored code.
                if (subDic.Contains("Kind"))
                {
                    XrecordReader kindReader = subDic.OpenXrecordReader(tr, "Kind");
                    string kind = kindReader.GetString(0);
                    c.ShaftKind = ConnectionStartShaftOptions.Options.First(x => x.Code == kind);
                }
                else
                {
                    c.ShaftKind = ConnectionStartShaftOptions.HR;
                }
            }

            XrecordReader reader = subDic.OpenXrecordReader(tr, "Data");
            shaft.Id = id;
            shaft.Name = reader.GetString(0);
            shaft.Diameter = reader.GetDouble(1);
            shaft.DiameterCover = reader.GetDouble(2);
            shaft.TotalDepth = reader.GetDouble(3);
            shaft.PipeInHeight = reader.GetDouble(4);
            shaft.PipeOutHeight = reader.GetDouble(5);
            shaft.MinDelta = reader.GetDouble(6);
            shaft.Material = reader.GetString(7);
            // Index 8 falls back to the enum default on any read error, for example in a record
            // holding only eight values.
            try
            {
                shaft.Shape = (G305_Aufbauform)reader.GetInt(8);
            }
            catch
            {
                shaft.Shape = default(G305_Aufbauform);
            }

            reader = subDic.OpenXrecordReader(tr, "Points");
            shaft.CenterSMP = reader.GetPoint3d(0).FromCADPoint();
            shaft.CenterDMP = reader.GetPoint3d(1).FromCADPoint();

            return shaft;
        }

        public void Save(Transaction tr, DBDictionary shaftsDic, Shaft shaft)
        {
            DBDictionary subDic = shaftsDic.OpenOrCreateSubDictionary(tr, shaft.Id.ToString());

            ConnectionStartShaft c = shaft as ConnectionStartShaft;
            if (c != null)
            {
                // Fake is written as an empty Xrecord because Load checks only its key.
                subDic.SetXrecordData(tr, "Fake", new ResultBuffer());
                subDic.SetXrecordData(tr, "Kind", new ResultBufferBuilder().Add(c.ShaftKind.Code));
            }

            // Index 0 is the name, indexes 1 to 6 are doubles, index 7 is the material and index 8
            // is the shape as an int, matching the reads in Load.
            var rab = new ResultBufferBuilder()
                .Add(shaft.Name)
                .Add(shaft.Diameter)
                .Add(shaft.DiameterCover)
                .Add(shaft.TotalDepth)
                .Add(shaft.PipeInHeight)
                .Add(shaft.PipeOutHeight)
                .Add(shaft.MinDelta)
                .Add(shaft.Material)
                .Add((int)shaft.Shape);
            subDic.SetXrecordData(tr, "Data", rab);

            rab = new ResultBufferBuilder()
                .Add(shaft.CenterSMP.ToCADPoint()).Add(shaft.CenterDMP.ToCADPoint());
            subDic.SetXrecordData(tr, "Points", rab);
        }
    }
}
