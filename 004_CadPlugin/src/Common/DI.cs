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
            // Under Mono the assembly's WPF windows (and classes holding them) cannot be loaded (no
            // WPF): they are no modules; GetTypes then gives the types it could load.
            Type[] types;
            try { types = typeof(DI).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var modules = types
                .Where(t => { try { return typeof(NinjectModule).IsAssignableFrom(t) && !t.IsAbstract; } catch (TypeLoadException) { return false; } })
                .OrderBy(t => typeof(Common.BaseDIModule).IsAssignableFrom(t) ? 0 : 1)
                .Select(t => (NinjectModule)Activator.CreateInstance(t, true));
            Kernel.Load(modules.ToArray());
        }

        public static void LoadModule<T>() where T : NinjectModule, new() => Kernel.Load(new T());

        public static void LoadModuleCad<T>() where T : NinjectModule, new() => Kernel.Load(new T());

        public static T Get<T>(params IParameter[] parameters) => Kernel.Get<T>(parameters);
    }
}
