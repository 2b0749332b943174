// Stand-in for the Ninject dependency-injection library, which is not served here. It holds only
// what the parts call (004/008 CadPlugin, 026 BrameFen, 005 Autotrack): a kernel with bindings
// (To, ToSelf, ToMethod, ToConstant; singleton or transient; constructor arguments), modules that
// add bindings, and Get<T>/Get(Type). Resolving is real: a type is built through the public
// constructor with the most parameters that can all be resolved (a constructor argument of the
// same name (the request's before the binding's), a binding, or a concrete class built the same
// way).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>The kernel: holds the bindings and resolves requests.</summary>
    public interface IKernel : IResolutionRoot, IBindingRoot, IDisposable
    {
        void Load(params NinjectModule[] modules);
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IResolutionRoot root, params IParameter[] parameters)
        {
            return (T)root.Get(typeof(T), parameters);
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, List<Binding>> bindings = new Dictionary<Type, List<Binding>>();

        public StandardKernel(params NinjectModule[] modules)
        {
            Load(modules);
        }

        public void Load(params NinjectModule[] modules)
        {
            foreach (NinjectModule module in modules)
                module.OnLoad(this);
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            if (!bindings.TryGetValue(typeof(T), out List<Binding> list))
                bindings[typeof(T)] = list = new List<Binding>();
            list.Add(binding);
            return new BindingBuilder<T>(binding);
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            bindings.Remove(typeof(T));
            return Bind<T>();
        }

        /// <summary>The kernel is done with: its bindings (and the singletons they hold) are dropped.</summary>
        public void Dispose()
        {
            // Singletons that are IDisposable are not disposed in this stub, unlike Ninject, whose
            // kernel disposal deactivates and disposes the instances it has cached.
            bindings.Clear();
        }

        public object Get(Type service, params IParameter[] parameters)
        {
            if (bindings.TryGetValue(service, out List<Binding> list) && list.Count > 0)
            {
                if (list.Count > 1)
                    throw new ActivationException("Error activating " + service.Name + ": more than one matching bindings are available.");
                return Activate(list[0], parameters);
            }
            if (!IsSelfBindable(service))
                throw new ActivationException("Error activating " + service.Name + ": no matching bindings are available, and the type is not self-bindable.");
            return Create(service, parameters);
        }

        private object Activate(Binding binding, IParameter[] parameters)
        {
            if (binding.Singleton && binding.HasInstance)
                return binding.Instance;
            object instance;
            if (binding.Method != null)
                instance = binding.Method(new Context(this));
            else
                instance = Create(binding.Implementation, parameters.Concat(binding.Parameters).ToArray());
            if (binding.Singleton)
            {
                binding.Instance = instance;
                binding.HasInstance = true;
            }
            return instance;
        }

        private bool CanResolve(Type type)
        {
            return bindings.TryGetValue(type, out List<Binding> list) && list.Count > 0 || IsSelfBindable(type);
        }

        private static bool IsSelfBindable(Type type)
        {
            return !type.IsInterface && !type.IsAbstract && !type.IsValueType && type != typeof(string)
                && !type.ContainsGenericParameters;
        }

        private object Create(Type type, IParameter[] parameters)
        {
            ConstructorInfo chosen = null;
            // Constructors marked [Inject] get no preference in this stub, unlike Ninject, which
            // picks them ahead of any other constructor.
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (!ps.All(p => parameters.Any(a => a.Name == p.Name) || CanResolve(p.ParameterType)))
                    continue;
                if (chosen != null && chosen.GetParameters().Length == ps.Length)
                    throw new ActivationException("Error activating " + type.Name + ": several constructors have the same priority.");
                if (chosen == null || ps.Length > chosen.GetParameters().Length)
                    chosen = ctor;
            }
            if (chosen == null)
                throw new ActivationException("Error activating " + type.Name + ": no constructor whose parameters can all be resolved.");
            object[] args = chosen.GetParameters()
                .Select(p => parameters.FirstOrDefault(a => a.Name == p.Name) is IParameter a
                    ? a.Value
                    : Get(p.ParameterType))
                .ToArray();
            return chosen.Invoke(args);
        }

        private class Context : IContext
        {
            public Context(IKernel kernel) { Kernel = kernel; }
            public IKernel Kernel { get; }
        }
    }

    /// <summary>What one Bind call set: the target and its scope.</summary>
    internal class Binding
    {
        public Binding(Type service) { Implementation = service; }
        public Type Implementation;
        public Func<IContext, object> Method;
        public bool Singleton;
        public bool HasInstance;
        public object Instance;
        public readonly List<IParameter> Parameters = new List<IParameter>();
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        private readonly Binding binding;
        public BindingBuilder(Binding binding) { this.binding = binding; }

        public IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T
        {
            binding.Implementation = typeof(TImplementation);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToSelf()
        {
            binding.Implementation = typeof(T);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToMethod(Func<IContext, T> method)
        {
            binding.Method = c => method(c);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value)
        {
            binding.Instance = value;
            binding.HasInstance = true;
            binding.Singleton = true;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope()
        {
            binding.Singleton = true;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, object value)
        {
            binding.Parameters.Add(new ConstructorArgument(name, value));
            return this;
        }
    }
}

namespace Ninject.Syntax
{
    public interface IResolutionRoot
    {
        object Get(Type service, params IParameter[] parameters);
    }

    public interface IBindingRoot
    {
        IBindingToSyntax<T> Bind<T>();
        IBindingToSyntax<T> Rebind<T>();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToSelf();
        IBindingWhenInNamedWithOrOnSyntax<T> ToMethod(Func<IContext, T> method);
        IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value);
    }

    public interface IBindingWhenInNamedWithOrOnSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope();
        IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, object value);
    }
}

namespace Ninject.Modules
{
    /// <summary>A set of bindings; the kernel calls Load when the module is loaded into it.</summary>
    public abstract class NinjectModule : IBindingRoot
    {
        public IKernel Kernel { get; private set; }

        public abstract void Load();

        internal void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public IBindingToSyntax<T> Bind<T>() => Kernel.Bind<T>();

        public IBindingToSyntax<T> Rebind<T>() => Kernel.Rebind<T>();
    }
}

namespace Ninject.Activation
{
    /// <summary>The request a ToMethod binding is evaluated for.</summary>
    public interface IContext
    {
        IKernel Kernel { get; }
    }
}

namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }
        object Value { get; }
    }

    /// <summary>A value for the constructor parameter of this name.</summary>
    public class ConstructorArgument : IParameter
    {
        public ConstructorArgument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
