/*
 * Registers the RenlaTro services with the container. The pipe calculator helper is bound to
 * StraightPipeCalculationHelper, and PipeCalculations, the selection controller and the connection
 * position controller are each bound as one shared instance.
 */
using CadPlugin.RenlaTro.Isybau;
using CadPlugin.RenlaTro.Isybau.SelectionViews;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews;
using System.Runtime.CompilerServices;


namespace CadPlugin.RenlaTro
{
    class DIModule : CadPlugin.Common.BaseDIModule
    {
        protected override void LoadModule()
        {
            // DiModuleCad rebinds this interface to PipeCalculationHelper.
            Bind<IPipeCalculatorHelper>().To<StraightPipeCalculationHelper>().InSingletonScope();
            Bind<PipeCalculations>().ToSelf().InSingletonScope();
            Bind<IIsybauElementSelection>().To<SelectionController>().InSingletonScope();
            Bind<ConnectionPositionController>().ToSelf().InSingletonScope();
        }
    }
}
