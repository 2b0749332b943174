/*
 * Highlights polylines in the drawing and later restores them. The main pipe is styled on
 * construction, and connection and input pipes are styled as they are added. Before each restyle,
 * the entity's color, line weight, linetype and linetype scale are copied into an OriginalSettings
 * record kept alongside its id. Each mark runs in its own committed transaction, while Dispose
 * restores every saved style in one transaction. Until Dispose runs, the marked pipes keep their
 * marker look in the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using CadPlugin.Common;
using MyExceptions;


namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    public class SelectionMarker : IDisposable
    {
        public Document Doc { get; }

        public ObjectId MainPipePoly3d { get; }

        /// <summary>
        /// Exposes only the ids, in the order the pipes were added, and keeps the saved settings
        /// hidden.
        /// </summary>
        public IEnumerable<ObjectId> ConnectionPipes
        {
            get
            {
                foreach (var item in connectionPipes)
                    yield return item.Item1;
            }
        }
        public IEnumerable<ObjectId> InputPipes
        {
            get
            {
                foreach (var item in inputPipes)
                    yield return item.Item1;
            }
        }



        /// <summary>
        /// Linetype name and scale applied to every marked pipe; the linetype id is looked up once
        /// in the constructor and reused.
        /// </summary>
        private string linetype => "DASHED2";
        private double linetypeScale => 0.1;
        private ObjectId linetypeId { get; set; }

        /// <summary>
        /// Snapshot of the main pipe's style, taken in MarkMainPipe and written back in Dispose.
        /// </summary>
        private OriginalSettings MainPipeSettings { get; } = new OriginalSettings();

        private List<Tuple<ObjectId, OriginalSettings>> connectionPipes { get; } = new List<Tuple<ObjectId, OriginalSettings>>();
        private List<Tuple<ObjectId, OriginalSettings>> inputPipes { get; } = new List<Tuple<ObjectId, OriginalSettings>>();


        public SelectionMarker(Document doc, ObjectId mainPipePoly3d)
        {
            MainPipePoly3d = mainPipePoly3d;
            Doc = doc;

            linetypeId = CADLineTypeHelper.GetLineTypeId(doc.Database, linetype);

            MarkMainPipe();
        }


        /// <summary>
        /// Searches only the connection and input lists; the main pipe id is not held in either of
        /// them.
        /// </summary>
        public bool DoesExist(ObjectId id)
        {
            if (connectionPipes.FirstOrDefault(x => x.Item1 == id) != null ||
                inputPipes.FirstOrDefault(x => x.Item1 == id) != null)
                return true;
            else
                return false;
        }
        public void AddConnection(ObjectId poly3d)
        {
            // An id already present in either list throws DuplicateObjectException, so one pipe
            // cannot be both a connection and an input.
            if (DoesExist(poly3d))
                throw new DuplicateObjectException("First check if polyline is loaded!");

            MarkConnectionPipe(poly3d);
        }
        public void AddInput(ObjectId poly3d)
        {
            if (DoesExist(poly3d))
                throw new DuplicateObjectException("First check if polyline is loaded!");

            MarkInputPipe(poly3d);
        }


        private void MarkMainPipe()
        {
            using (var tw = Doc.StartTransaction())
            {
                var poly3d = tw.GetObjectWrite<Polyline3d>(MainPipePoly3d);

                // The original values are saved before the red, 0.40 mm, dashed style is applied.
                MainPipeSettings.Color = poly3d.Color;
                MainPipeSettings.LineWeight = poly3d.LineWeight;
                MainPipeSettings.LineType = poly3d.LinetypeId;
                MainPipeSettings.LineTypeScale = poly3d.LinetypeScale;


                poly3d.Color = Color.FromColor(System.Drawing.Color.Red);
                poly3d.LineWeight = LineWeight.LineWeight040;
                poly3d.LinetypeId = linetypeId;
                poly3d.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }

        private void MarkConnectionPipe(ObjectId poly3d)
        {
            // The entry is added first and then filled through index Count - 1; for example, the
            // third connection pipe is filled at index 2.
            connectionPipes.Add(new Tuple<ObjectId, OriginalSettings>(poly3d, new OriginalSettings()));
            int index = connectionPipes.Count - 1;

            using (var tw = Doc.StartTransaction())
            {
                var poly3dObj = tw.GetObjectWrite<Polyline3d>(poly3d);

                connectionPipes[index].Item2.Color = poly3dObj.Color;
                connectionPipes[index].Item2.LineWeight = poly3dObj.LineWeight;
                connectionPipes[index].Item2.LineType = poly3dObj.LinetypeId;
                connectionPipes[index].Item2.LineTypeScale = poly3dObj.LinetypeScale;

                // Connection pipes are drawn blue at 0.30 mm with the shared dashed linetype.
                poly3dObj.Color = Color.FromColor(System.Drawing.Color.Blue);
                poly3dObj.LineWeight = LineWeight.LineWeight030;
                poly3dObj.LinetypeId = linetypeId;
                poly3dObj.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }
        private void MarkInputPipe(ObjectId poly3d)
        {
            inputPipes.Add(new Tuple<ObjectId, OriginalSettings>(poly3d, new OriginalSettings()));
            int index = inputPipes.Count - 1;

            using (var tw = Doc.StartTransaction())
            {
                var poly3dObj = tw.GetObjectWrite<Polyline3d>(poly3d);

                inputPipes[index].Item2.Color = poly3dObj.Color;
                inputPipes[index].Item2.LineWeight = poly3dObj.LineWeight;
                inputPipes[index].Item2.LineType = poly3dObj.LinetypeId;
                inputPipes[index].Item2.LineTypeScale = poly3dObj.LinetypeScale;

                // Input pipes differ from connection pipes only in being green.
                poly3dObj.Color = Color.FromColor(System.Drawing.Color.Green);
                poly3dObj.LineWeight = LineWeight.LineWeight030;
                poly3dObj.LinetypeId = linetypeId;
                poly3dObj.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }
        /// <summary>
        /// Runs inside the caller's transaction and does not commit. DowngradeOpen switches the
        /// entity back to read mode once its four properties are restored.
        /// </summary>
        private void UnmarkPipe(TransactionWrapper tw, ObjectId id, OriginalSettings settings)
        {
            var poly3d = tw.GetObjectWrite<Polyline3d>(id);

            poly3d.Color = settings.Color;
            poly3d.LineWeight = settings.LineWeight;
            poly3d.LinetypeId = settings.LineType;
            poly3d.LinetypeScale = settings.LineTypeScale;

            poly3d.DowngradeOpen();
        }



        public void Dispose()
        {
            using (var tw = Doc.StartTransaction())
            {
                // Restores connection pipes first, then input pipes, then the main pipe, and
                // commits all of them together at the end.
                foreach (var pipe in connectionPipes)
                    UnmarkPipe(tw, pipe.Item1, pipe.Item2);
                foreach (var pipe in inputPipes)
                    UnmarkPipe(tw, pipe.Item1, pipe.Item2);
                //Also main path
                UnmarkPipe(tw, MainPipePoly3d, MainPipeSettings);

                tw.Commit();
            }
        }



        /// <summary>
        /// Holds the four display properties the marker changes, so each one can be set back to its
        /// saved value.
        /// </summary>
        private class OriginalSettings
        {
            public Color Color { get; set; }
            public LineWeight LineWeight { get; set; }
            public ObjectId LineType { get; set; }
            public double LineTypeScale { get; set; }
        }
    }
}
