/*
 * Ninject module base: sealed Load delegates to LoadModule, where subclasses place their bindings.
 */
using Ninject.Modules;

namespace CadPlugin.Common
{
    internal abstract class BaseDIModule : NinjectModule
    {
        protected abstract void LoadModule();
        public sealed override void Load()
        {
            LoadModule();
        }
    }
}
