// Stands in for MvvmCross (not served by any registry here): a small IoC container that holds
// instances and lazy singletons, and builds other types through their public constructor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Starts a fresh, empty container and makes it Mvx.IoCProvider.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            Mvx.IoCProvider = new MvxIoCProvider();
            return Mvx.IoCProvider;
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_resolvers)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                    throw new InvalidOperationException("No registration for " + type.FullName);
            }
            return resolver();
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theObject);
        }

        /// <summary>
        /// The constructor is called as given on every resolve; callers pass a lazy value to share one instance.
        /// </summary>
        public void RegisterSingleton(Type serviceType, Func<object> theConstructor)
        {
            lock (_resolvers)
                _resolvers[serviceType] = theConstructor;
        }

        /// <summary>
        /// Builds the type through its public constructor with the most parameters, resolving each one.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
