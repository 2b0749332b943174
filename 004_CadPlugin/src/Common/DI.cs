using System;
using System.Linq;
using Ninject;
using Ninject.Modules;
using Ninject.Parameters;

namespace CadPlugin
{
    /// <summary>
    /// The plug-in's one dependency-injection kernel (008's GlobalDI is the same class:
    /// LoadModule, LoadModuleCad, Get). LoadCad, called when the plug-in starts, loads every module
    /// of this assembly: the BaseDIModule ones first, then the CAD ones, which may rebind.
    /// </summary>
    public static class DI
    {
        public static IKernel Kernel { get; } = new StandardKernel();

        public static void LoadCad()
        {
            var modules = LoadableTypes(typeof(DI).Assembly)
                .Where(t => { try { return typeof(NinjectModule).IsAssignableFrom(t) && !t.IsAbstract; } catch (TypeLoadException) { return false; } })
                .OrderBy(t => typeof(Common.BaseDIModule).IsAssignableFrom(t) ? 0 : 1)
                .Select(t => (NinjectModule)Activator.CreateInstance(t, true));
            Kernel.Load(modules.ToArray());
        }

        /// <summary>
        /// An assembly's types that load: without the optional inventory library (Inventary.dll)
        /// the inventory drawers, whose fields name its types, do not, nor under Mono (no WPF) the
        /// WPF windows whose controls have no stand-in and the classes holding them (no modules,
        /// no drawers among them).
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public static void LoadModule<T>() where T : NinjectModule, new() => Kernel.Load(new T());

        public static void LoadModuleCad<T>() where T : NinjectModule, new() => Kernel.Load(new T());

        public static T Get<T>(params IParameter[] parameters) => Kernel.Get<T>(parameters);
    }
}
