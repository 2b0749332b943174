/*
 * Holds the AutoCAD plugin entry point and a test routine. When AutoCAD loads the assembly,
 * Initialize registers the KSopt module and then the CAD module with the shared DI container, and
 * appends command names to the controller's allowedCommands list. Test repeats four times: open a
 * section wrapper, draw a two-point 3D polyline inside a locked document transaction, pass that
 * polyline's handle to CreateLS, then ask LSManager for the LS count of network Id 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = MyExceptions.Exception;

using BrameFen.CADModels.LSection;
using CadPlugin.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;

namespace BrameFen
{
    public class myCommands
    {
        public void Test()
        {

            Document currentDoc = Application.DocumentManager.MdiActiveDocument;
            for (int i = 0; i < 4; i++)
            {
                using (var sect = LSCOMWrapper.CreateWrapper())
                {

                    List<Point3d> pts = new List<Point3d>() { new Point3d(0, 0, 0), new Point3d(10, 0, 0) };

                    // One lock covers both the polyline transaction and the later CreateLS call.
                    using (DocumentLock acLckDoc = currentDoc.LockDocument())
                    {
                        // The ObjectId is declared outside the transaction so its handle can still
                        // be used after the transaction is disposed.
                        ObjectId id;
                        using (TransactionWrapper acTrans = currentDoc.StartTransaction())
                        {
                            Polyline3d polyline = acTrans.CreateEntity<Polyline3d>();
                            polyline.AddPoints(pts.ToArray());
                            id = polyline.ObjectId;
                            acTrans.Commit();
                        }
                        var index = sect.Sect.CreateLS(id.Handle.ToString());

                    }
                }

                // test
                for (int j = 0; j < 1; j++)
                {
                    int k = LSManager.GetLSCount(currentDoc, new CadPlugin.RenlaTro.Networks.SewageNetwork() { Id = 1 });
                }
            }
        }
    }

    public class myPlugin : IExtensionApplication
    {
        public void Initialize()
        {
            CadPlugin.DI.LoadModule<KSopt.DIModule>();
            CadPlugin.DI.LoadModuleCad<DiModuleCad>();

            string[] commandsArray = new string[]
            {
                "POINT","LINE","QNEW","3DPOLY","PLINE","POLYLINE", "LAYER", "3DORBITTRANSPARENT","VIEWCUBEACTION","QUIT","REGEN"
            };

            // AddRange appends, so a repeated Initialize would list these names twice.
            CADModels.Views.MainWindow.KSoptModels.KSoptController.allowedCommands.AddRange(commandsArray);
        }


        public void Terminate()
        {
        }
    }




}
