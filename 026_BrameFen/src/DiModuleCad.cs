/*
 * Registers CAD-side bindings: a singleton PipeCalculationHelper for pipe calculations, default
 * colors, arc-based main-path creation and entity data management, so later container requests
 * receive these implementations.
 */
using CadPlugin.Common;
using BrameFen.CADModels;
using BrameFen.CADModels.MainPathCreator;
using BrameFen.CADModels.MainPathCreator.PathWithArcs;
using BrameFen.CADModels.SewageColors;
using CadPlugin.RenlaTro.Networks;
using Autodesk.AutoCAD.ApplicationServices;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BrameFen
{
    class DiModuleCad : BaseDiModuleCad
    {

        protected override void LoadModule()
        {
            Rebind<IPipeCalculatorHelper>()
                .To<PipeCalculationHelper>()
                .InSingletonScope();

            Bind<IColors>().To<DefaultColor>();
            // The active document is read once, when the module loads, so every MainPathWithArcs
            // gets that same document.
            Bind<ICreateMainPath>().To<MainPathWithArcs>().WithConstructorArgument("doc", Application.DocumentManager.MdiActiveDocument);
            Bind<EntityDataManager>().To<EntityDataManager>();
        }
    }
}
