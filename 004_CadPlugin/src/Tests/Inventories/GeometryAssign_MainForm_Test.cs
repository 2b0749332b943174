/*
 * Builds a small sample sewer network in memory, opens the geometry assignment form on it, and
 * then draws a few test entities in the active drawing. Start builds two pipes and the shafts they
 * refer to from ISYBAU objects through CreatePipe and Createshaft. It passes them to MainForm in
 * DataManagerEventArgs and shows the form without blocking, over the AutoCAD main window. The
 * static form field keeps the open window reachable between calls.
 */
namespace CadPlugin.Tests.Inventories
{
    using Inventory.CAD.GeometryAssignment.Data;
    using CadPlugin.Inventories.GeometryAssignment.View;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.ApplicationServices;
    using System.Collections.Generic;
    using CadPlugin.Inventories.GeometryAssignment;
    using CadPlugin.Common;
    using Autodesk.AutoCAD.Geometry;
    using MyUtilities.Geometry;
    using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
    using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
    using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
    using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
    using Autodesk.AutoCAD.DatabaseServices;

    class GeometryAssign_MainForm_Test
    {
        /// <summary>
        /// Set while the form is open; the FormClosed handler resets it to null.
        /// </summary>
        static private MainForm form;

        internal static void Start()
        {
            if (form != null)
                form.Visible = true;

            List<Pipe> pipes = new List<Pipe>();
            List<Shaft> shafts = new List<Shaft>();
            // num is post-incremented on each use, so the names come out as Shaft0, Shaft1 and
            // Shaft2 in turn.
            int num = 0;
            string name = "Shaft";
            var from = $"{name}{num++}";
            var to = $"{name}{num++}";
            pipes.Add(CreatePipe(from, to));
            shafts.Add(Createshaft(from));
            shafts.Add(Createshaft(to));

            // The second pipe continues from the end of the first, Shaft1 to Shaft2; no shaft
            // object is added for Shaft2.
            from = to;
            to = $"{name}{num++}";
            pipes.Add(CreatePipe(from, to));
            
            var eventArgs = new DataManagerEventArgs();
            eventArgs.Pipes = pipes;
            eventArgs.Shafts = shafts;
            var cadManager = new CadManager(Application.DocumentManager.MdiActiveDocument);
            form = new MainForm(cadManager);
            form.Initialize(eventArgs);

            // Show does not block, so the drawing code below runs at once while the form stays
            // open.
            form.Show(Application.MainWindow);
            form.FormClosed += (_, __) => form = null;

            var doc = Application.DocumentManager.MdiActiveDocument;
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(doc, tr);
                // Two circles at (10,0,0) and (0,10,0) give the zoom a known extent to frame.
                var circle = tr.CreateEntity<Circle>(data.Btr);
                circle.Center = new Point3d(10, 0, 0);
                circle.Diameter = 3;
                var circle1 = tr.CreateEntity<Circle>(data.Btr);
                circle1.Center = new Point3d(0,10, 0);
                circle1.Diameter = 4;
                CADZoomHelper.ZoomToEntities(doc.Editor,
                    new List<Entity>() { circle, circle1 });

                var polyline = tr.CreateEntity<Polyline3d>(data.Btr);
                polyline.AppendPoint(new Point3d(0, 0, 0));
                polyline.AppendPoint(new Point3d(1, 1, 1));
                // Reads the point at parameter 0 before and after ReverseCurve, to compare how the
                // reversal changes it.
                var p1 = polyline.GetPointAtParameter(0);
                polyline.ReverseCurve();
                var p2 = polyline.GetPointAtParameter(0);

                tr.Commit();
            }
        }

        private static Pipe CreatePipe(string name, string toShaft)
        {
            // The ISYBAU element and its Kante refer to each other. The pipe's inflow node has the
            // same name as the element, so each pipe is named after its start shaft.
            var auswahlElement = new AbwassertechnischeAnlagen(null);
            auswahlElement.Objektbezeichnung = name;

            var pipe = new Kante(auswahlElement);
            auswahlElement.Auswahlelement = pipe;
            pipe.Material = "";
            pipe.KnotenZulauf = name;
            pipe.KnotenAblauf = toShaft;
            var profil = new Profil(pipe);
            profil.Profilbreite = 150;
            pipe.Profil = profil;
            return new Pipe(auswahlElement);
        }

        private static Shaft Createshaft(string name)
        {
            var auswahlElement = new AbwassertechnischeAnlagen(null);
            auswahlElement.Objektbezeichnung = name;
            var shaft = new Knoten(auswahlElement);
            auswahlElement.Auswahlelement = shaft;
           
            return new Shaft(auswahlElement);
        }
    }
}
