/*
 * Ninject module that resolves Document to whichever AutoCAD document is active at the moment of
 * each request.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Ninject.Activation;
using Ninject.Modules;

namespace CadPlugin.Common
{
    internal class DIModuleCad : NinjectModule
    {
        public override void Load() {
            Bind<Document>().ToMethod((IContext x) => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
        }
    }
}
