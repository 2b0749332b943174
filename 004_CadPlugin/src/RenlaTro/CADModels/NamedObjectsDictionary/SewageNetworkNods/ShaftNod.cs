/*
 * Writes and reads shafts as subdictionaries keyed by shaft id. Each shaft entry holds a "Data"
 * Xrecord with eight values and a "Points" Xrecord with two centre points. An empty "Fake" Xrecord
 * marks a FakeShaft, and Load checks for that key to decide which type to create. The order of
 * values in Save and Load must match.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    class ShaftNod
    {
        private Document doc { get; }

        public ShaftNod(Document doc)
        {
            this.doc = doc;
        }

        public IEnumerable<int> GetAllIds(Transaction tr, DBDictionary dic)
        {
            foreach (var k in dic)
            {
                // A key that is not an integer makes int.Parse throw when enumeration reaches it.
                var id = int.Parse(k.Key);
                yield return id;
            }
        }

        public Shaft Load(Transaction tr, DBDictionary shaftsDic, int id)
        {
            var shaftDic = shaftsDic.OpenSubDictionary(tr, id.ToString());
            // Null means no shaft was saved under this id.
            if (shaftDic == null)
                return null;
            // Only the presence of the "Fake" key matters here, since its record is empty.
            var shaft = shaftDic.Contains("Fake") ? new FakeShaft() : new Shaft();
            var reader = shaftDic.OpenXrecordReader(tr, "Data");
            shaft.Id = id;
            // Indexes 0 to 7 follow the order written in Save: name, diameter, cover diameter,
            // total depth, pipe-in height, pipe-out height, minimum delta and material.
            shaft.Name = reader.GetString(0);
            shaft.Diameter = reader.GetDouble(1);
            shaft.DiameterCover = reader.GetDouble(2);
            shaft.TotalDepth = reader.GetDouble(3);
            shaft.PipeInHeight = reader.GetDouble(4);
            shaft.PipeOutHeight = reader.GetDouble(5);
            shaft.MinDelta = reader.GetDouble(6);
            shaft.Material = reader.GetString(7);

            reader = shaftDic.OpenXrecordReader(tr, "Points");
            // Point 0 becomes CenterSMP and point 1 becomes CenterDMP, in the same order as Save.
            shaft.CenterSMP = reader.GetPoint3d(0).FromCADPoint();
            shaft.CenterDMP = reader.GetPoint3d(1).FromCADPoint();
            return shaft;
        }

        public void Save(Transaction tr, DBDictionary shaftsDic, Shaft shaft)
        {
            // An existing entry is reused. The "Fake" marker is only ever written here, never
            // removed, so it stays if a plain Shaft is later saved under the same id.
            var savedValuesDic = shaftsDic.OpenOrCreateSubDictionary(tr, shaft.Id.ToString());
            if (shaft is FakeShaft)
            {
                // важно!!! тут мы помечаем, что эта шахта - фантом, т.е. машинный код при загрузке должен учитывать это
                // если напишем какой-то шахто-загрузчик, он должен учитывать, что шахта фантом
                // этап загрузки будет создавать другой объект (фантом)
                savedValuesDic.SetXrecordData(tr, "Fake", new ResultBufferBuilder());
            }
            var builder = new ResultBufferBuilder().Add(shaft.Name).Add(shaft.Diameter).Add(shaft.DiameterCover).Add(shaft.TotalDepth).Add(shaft.PipeInHeight).Add(shaft.PipeOutHeight).Add(shaft.MinDelta).Add(shaft.Material);
            savedValuesDic.SetXrecordData(tr, "Data", builder);
            builder = new ResultBufferBuilder().Add(shaft.CenterSMP.ToCADPoint()).Add(shaft.CenterDMP.ToCADPoint());
            savedValuesDic.SetXrecordData(tr, "Points", builder);
        }
    }
}
