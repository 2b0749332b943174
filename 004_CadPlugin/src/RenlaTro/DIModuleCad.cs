/*
 * Adjusts the bindings for running inside the CAD application. It replaces the pipe calculator
 * helper with PipeCalculationHelper and binds the colors and the main path creator to their CAD
 * implementations.
 */
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels;
using CadPlugin.RenlaTro.CADModels.SewageColors;
using CadPlugin.RenlaTro.Isybau;
using CadPlugin.RenlaTro.CADModels.MainPathCreator;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs;
using CadPlugin.RenlaTro.Networks;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace CadPlugin.RenlaTro
{
    class DiModuleCad : BaseDiModuleCad
    {

        protected override void LoadModule()
        {
            Rebind<IPipeCalculatorHelper>().To<PipeCalculationHelper>().InSingletonScope();

            // No scope is set here, unlike the singleton bindings.
            Bind<IColors>().To<DefaultColor>();
            // The active document is read once, when this module loads, so every MainPathWithArcs
            // gets that document even if another becomes active later.
            Bind<ICreateMainPath>().To<MainPathWithArcs>().WithConstructorArgument("doc", Application.DocumentManager.MdiActiveDocument);
        }
    }
}
