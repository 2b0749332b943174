/*
 * Registers KSopt services with the container: a straight-pipe calculator helper, pipe
 * calculations, the element-selection controller and the connection-position controller, each in
 * singleton scope so every request shares one instance.
 */
using CadPlugin.Common;
using KSopt.Exceptions;
using CadPlugin.RenlaTro.Isybau.SelectionViews;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews;
using Ninject;

namespace KSopt
{
    class DIModule : BaseDIModule
    {
        protected override void LoadModule()
        {
            Bind<IPipeCalculatorHelper>().To<StraightPipeCalculationHelper>().InSingletonScope();
            Bind<PipeCalculations>().To<PipeCalculations>().InSingletonScope();
            Bind<CadPlugin.RenlaTro.Isybau.IIsybauElementSelection>().To<SelectionController>().InSingletonScope();
            Bind<ConnectionPositionController>().To<ConnectionPositionController>().InSingletonScope();
        }
    }
}
