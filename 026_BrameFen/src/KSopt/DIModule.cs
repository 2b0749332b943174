using GlobalDependencyInjection;
using KSopt.Exceptions;
using BrameFen.Isybau.SelectionViews;
using BrameFen.Networks;
using BrameFen.SewageElements;
using BrameFen.Views.ConnectionPositionsViews;
using Ninject;

namespace KSopt
{
    class DIModule : BaseDIModule
    {
        protected override void LoadModule()
        {
            // DiModuleCad, loaded after this module, rebinds this to PipeCalculationHelper.
            Bind<IPipeCalculatorHelper>().To<StraightPipeCalculationHelper>().InSingletonScope();
            // Self-bound singletons: every request shares one instance.
            Bind<PipeCalculations>().To<PipeCalculations>().InSingletonScope();
            Bind<BrameFen.Isybau.IIsybauElementSelection>().To<SelectionController>().InSingletonScope();
            Bind<ConnectionPositionController>().To<ConnectionPositionController>().InSingletonScope();
        }
    }
}
