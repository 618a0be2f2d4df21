// Stand-in for MvvmCross 5's IoC (Mvx, MvvmCross.Platform.IoC), written from the project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
    /// <summary>
    /// The process-wide container: singletons, lazy singletons and construction by constructor
    /// injection.
    /// </summary>
    public static class Mvx
    {
        private static readonly Dictionary<Type, Lazy<object>> Registry = new Dictionary<Type, Lazy<object>>();

        public static T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public static object Resolve(Type type)
        {
            Lazy<object> entry;
            lock (Registry)
            {
                // A type with nothing registered throws InvalidOperationException in this stub,
                // while MvvmCross throws its own IoC resolve exception.
                if (!Registry.TryGetValue(type, out entry))
                    throw new InvalidOperationException("Nothing is registered for " + type.FullName);
            }
            return entry.Value;
        }

        public static bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public static bool CanResolve(Type type)
        {
            lock (Registry)
                return Registry.ContainsKey(type);
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), instance);
        }

        public static void RegisterSingleton(Type type, object instance)
        {
            LazyConstructAndRegisterSingleton(type, new Lazy<object>(() => instance));
        }

        public static void LazyConstructAndRegisterSingleton(Type type, Lazy<object> instance)
        {
            lock (Registry)
                Registry[type] = instance;
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that the container can all give.
        /// </summary>
        public static object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new InvalidOperationException("No constructor of " + type.FullName + " can be filled from the container");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        public static void Trace(MvxTraceLevel level, string message, params object[] args)
        {
            if (CanResolve<IMvxTrace>())
                Resolve<IMvxTrace>().Trace(level, "mvx", message, args);
        }
    }
}

namespace MvvmCross.Platform.IoC
{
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
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>
        /// One instance for each class, made on first resolve and shared by all its interfaces.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementationType = pair.ImplementationType;
                var instance = new Lazy<object>(() => Mvx.IocConstruct(implementationType));
                foreach (var serviceType in pair.ServiceTypes)
                    Mvx.LazyConstructAndRegisterSingleton(serviceType, instance);
            }
        }
    }
}
