/*
 * Ninject module binding PipeHelper to itself as one shared singleton instance.
 */
using CadPlugin.Common;
using CadPlugin.SewageHelpers;

namespace CadPlugin.Common
{
    internal class DIModule : BaseDIModule
    {
        protected override void LoadModule()
        {
            Bind<PipeHelper>().To<PipeHelper>().InSingletonScope();
        }
    }
}
