/*
 * Ninject module base whose sealed Load only calls the abstract LoadModule that subclasses
 * implement.
 */
using Ninject.Modules;

namespace CadPlugin.Common
{
    internal abstract class BaseDiModuleCad : NinjectModule
    {
        protected abstract void LoadModule();
        public sealed override void Load()
        {
            LoadModule();
        }
    }
}
