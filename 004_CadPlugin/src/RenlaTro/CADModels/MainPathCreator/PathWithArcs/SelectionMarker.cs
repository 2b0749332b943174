/*
 * Temporarily restyles 3D polylines so the user can see which pipes are selected. The constructor
 * saves the main polyline's color, lineweight, linetype and linetype scale, then draws it red and
 * dashed at 0.40. Connection pipes are drawn blue and input pipes green, both at 0.30 with the
 * same dashed linetype. Each polyline's original style is kept alongside its id. Dispose restores
 * every saved style in one transaction. An id can be added only once across the connection and
 * input lists; a repeat throws.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs
{
    public class SelectionMarker : IDisposable
    {
        /// <summary>
        /// Snapshot of the four display properties that marking overwrites and Dispose writes back.
        /// </summary>
        class OriginalSettings
        {
            public Color Color { get; set; }
            public LineWeight LineWeight { get; set; }
            public ObjectId LineType { get; set; }
            public double LineTypeScale { get; set; }
        }

        public Document Doc { get; }
        public ObjectId MainPipePoly3d { get; }
        /// <summary>
        /// Only the ids are exposed; the saved settings paired with them stay private.
        /// </summary>
        public IEnumerable<ObjectId> ConnectionPipes { get { foreach (var id in connectionPipes) yield return id.Item1; } }
        public IEnumerable<ObjectId> InputPipes { get { foreach (var id in inputPipes) yield return id.Item1; } }

        string linetype { get => "DASHED2"; }
        double linetypeScale { get => 0.10; }
        ObjectId linetypeId { get; set; }

        OriginalSettings MainPipeSettings { get; } = new OriginalSettings();
        /// <summary>
        /// Each entry pairs a polyline id with its saved style, in the order the polylines were
        /// added.
        /// </summary>
        List<Tuple<ObjectId, OriginalSettings>> connectionPipes { get; } = new List<Tuple<ObjectId, OriginalSettings>>();
        List<Tuple<ObjectId, OriginalSettings>> inputPipes { get; } = new List<Tuple<ObjectId, OriginalSettings>>();

        public SelectionMarker(Document doc, ObjectId mainPipePoly3d)
        {
            MainPipePoly3d = mainPipePoly3d;
            Doc = doc;

            // The linetype id is resolved before MarkMainPipe, because marking assigns it to the
            // polyline.
            linetypeId = CADLineTypeHelper.GetLineTypeId(doc.Database, linetype);
            MarkMainPipe();
        }

        /// <summary>
        /// Scans both lists linearly. The main pipe id is not in either list, so it returns false
        /// for that id.
        /// </summary>
        public bool DoesExist(ObjectId id)
        {
            if (connectionPipes.FirstOrDefault(x => x.Item1 == id) != null ||
                inputPipes.FirstOrDefault(x => x.Item1 == id) != null
                ) return true;
            return false;
        }

        /// <summary>
        /// For example, adding an id as a connection that was already added as an input throws
        /// DuplicateObjectException, and no style is changed.
        /// </summary>
        public void AddConnection(ObjectId poly3d)
        {
            if (DoesExist(poly3d))
                throw new MyExceptions.DuplicateObjectException("First check if polyline is loaded!");

            MarkConnectionPipe(poly3d);
        }

        public void AddInput(ObjectId poly3d)
        {
            if (DoesExist(poly3d))
                throw new MyExceptions.DuplicateObjectException("First check if polyline is loaded!");

            MarkInputPipe(poly3d);
        }

        #region Marking

        void MarkMainPipe()
        {
            using (var tw = Doc.StartTransaction())
            {
                var poly = tw.GetObjectWrite<Polyline3d>(MainPipePoly3d);
                // The original values are read before they are overwritten in the same
                // transaction; otherwise Dispose would restore the marker style.
                MainPipeSettings.Color = poly.Color;
                MainPipeSettings.LineWeight = poly.LineWeight;
                MainPipeSettings.LineType = poly.LinetypeId;
                MainPipeSettings.LineTypeScale = poly.LinetypeScale;

                poly.Color = Color.FromColor(System.Drawing.Color.Red);
                poly.LineWeight = LineWeight.LineWeight040;
                poly.LinetypeId = linetypeId;
                poly.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }

        void MarkConnectionPipe(ObjectId poly3d)
        {
            connectionPipes.Add(new Tuple<ObjectId, OriginalSettings>(poly3d, new OriginalSettings()));
            // edIndex points to the entry just added, whose empty settings object is filled from
            // the polyline before it is restyled.
            int edIndex = connectionPipes.Count - 1;
            using (var tw = Doc.StartTransaction())
            {
                var poly = tw.GetObjectWrite<Polyline3d>(poly3d);
                connectionPipes[edIndex].Item2.Color = poly.Color;
                connectionPipes[edIndex].Item2.LineWeight = poly.LineWeight;
                connectionPipes[edIndex].Item2.LineType = poly.LinetypeId;
                connectionPipes[edIndex].Item2.LineTypeScale = poly.LinetypeScale;

                poly.Color = Color.FromColor(System.Drawing.Color.Blue);
                poly.LineWeight = LineWeight.LineWeight030;
                poly.LinetypeId = linetypeId;
                poly.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }

        void MarkInputPipe(ObjectId poly3d)
        {
            inputPipes.Add(new Tuple<ObjectId, OriginalSettings>(poly3d, new OriginalSettings()));
            int edIndex = inputPipes.Count - 1;
            using (var tw = Doc.StartTransaction())
            {
                var poly = tw.GetObjectWrite<Polyline3d>(poly3d);
                inputPipes[edIndex].Item2.Color = poly.Color;
                inputPipes[edIndex].Item2.LineWeight = poly.LineWeight;
                inputPipes[edIndex].Item2.LineType = poly.LinetypeId;
                inputPipes[edIndex].Item2.LineTypeScale = poly.LinetypeScale;

                poly.Color = Color.FromColor(System.Drawing.Color.Green);
                poly.LineWeight = LineWeight.LineWeight030;
                poly.LinetypeId = linetypeId;
                poly.LinetypeScale = linetypeScale;

                tw.Commit();
            }
        }

        /// <summary>
        /// Uses the caller's transaction so that all restores commit together. DowngradeOpen
        /// returns the object to read mode after the writes.
        /// </summary>
        void UnmarkPipe(TransactionWrapper tw, ObjectId id, OriginalSettings settings)
        {
            var poly = tw.GetObjectWrite<Polyline3d>(id);
            poly.Color = settings.Color;
            poly.LineWeight = settings.LineWeight;
            poly.LinetypeId = settings.LineType;
            poly.LinetypeScale = settings.LineTypeScale;
            poly.DowngradeOpen();
        }

        #endregion Marking


        /// <summary>
        /// Restores connection pipes, then input pipes, then the main pipe, all in one commit.
        /// </summary>
        public void Dispose()
        {
            using (var tw = Doc.StartTransaction())
            {
                foreach (var x in connectionPipes)
                    UnmarkPipe(tw, x.Item1, x.Item2);

                foreach (var x in inputPipes)
                    UnmarkPipe(tw, x.Item1, x.Item2);

                UnmarkPipe(tw, MainPipePoly3d, MainPipeSettings);

                tw.Commit();
            }
        }
    }
}
