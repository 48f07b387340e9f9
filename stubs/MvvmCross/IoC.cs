// Stand-in for MvvmCross (not served here): IoC container, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;

        public static IMvxIoCProvider IoCProvider
        {
            // The first read creates a container here, and the property can be set. In MvvmCross
            // this property is read-only and stays null until setup has created the provider.
            get => _ioCProvider ??= new MvxIoCContainer();
            set => _ioCProvider = value;
        }

        public static T GetSingleton<T>() where T : class => IoCProvider.Resolve<T>();
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton(Type type, object instance);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType(Type from, Type to);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton(Type interfaceType, Type type);
        void LazyConstructAndRegisterSingleton(Type interfaceType, Func<object> constructor);
        T IoCConstruct<T>() where T : class;
        T IoCConstruct<T>(object arguments) where T : class;
        object IoCConstruct(Type type);
        object IoCConstruct(Type type, object arguments);
    }

    /// <summary>
    /// Keeps a factory per service type; a singleton factory builds once and caches. Construction
    /// picks the public constructor with the most parameters that can all be resolved.
    /// </summary>
    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock) return _factories.ContainsKey(type);
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var resolved))
                return resolved;
            throw new MvxIoCResolveException("Failed to resolve type {0}", type.FullName);
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = value as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> factory;
            lock (_lock) _factories.TryGetValue(type, out factory);
            resolved = factory?.Invoke();
            return factory != null;
        }

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class => RegisterSingleton(typeof(TInterface), instance);

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class => Register(typeof(TInterface), Lazy(() => constructor()));

        public void RegisterSingleton(Type type, object instance) => Register(type, () => instance);

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));

        public void RegisterType(Type from, Type to) => Register(from, () => IoCConstruct(to));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => LazyConstructAndRegisterSingleton(typeof(TInterface), typeof(TType));

        public void LazyConstructAndRegisterSingleton(Type interfaceType, Type type) => Register(interfaceType, Lazy(() => IoCConstruct(type)));

        public void LazyConstructAndRegisterSingleton(Type interfaceType, Func<object> constructor) => Register(interfaceType, Lazy(constructor));

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public T IoCConstruct<T>(object arguments) where T : class => (T)IoCConstruct(typeof(T), arguments);

        public object IoCConstruct(Type type) => IoCConstruct(type, null);

        /// <summary>
        /// The arguments object's properties supply the constructor parameters of the same name;
        /// the other parameters are resolved or take their default value.
        /// </summary>
        public object IoCConstruct(Type type, object arguments)
        {
            var named = arguments?.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(arguments)) ?? new Dictionary<string, object>();
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => named.ContainsKey(p.Name) || CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    var values = parameters.Select(p => named.TryGetValue(p.Name, out var value) ? value
                        : CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                    try
                    {
                        return constructor.Invoke(values);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new MvxIoCResolveException(ex.InnerException, "Failed to construct {0}", type.FullName);
                    }
                }
            }
            throw new MvxIoCResolveException("Failed to construct {0}: no constructor whose parameters can all be resolved", type.FullName);
        }

        private void Register(Type type, Func<object> factory)
        {
            lock (_lock) _factories[type] = factory;
        }

        internal static Func<object> Lazy(Func<object> create)
        {
            // A failed construction is not cached, so a later resolve tries again.
            var gate = new object();
            object instance = null;
            return () =>
            {
                lock (gate) return instance ??= create();
            };
        }
    }

    /// <summary>Keeps the container's constructor injection reachable for the linker.</summary>
    public class MvxPropertyInjector
    {
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }

        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith) => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                // One lazy instance serves every interface that the type implements.
                var implementationType = pair.ImplementationType;
                var instance = MvxIoCContainer.Lazy(() => Mvx.IoCProvider.IoCConstruct(implementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IoCProvider.LazyConstructAndRegisterSingleton(serviceType, instance);
                }
            }
        }
    }
}
