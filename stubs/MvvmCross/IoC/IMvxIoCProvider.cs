// Stands in for MvvmCross (not served by any registry here): the IoC container's contract.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton(Type serviceType, Func<object> theConstructor);
        object IoCConstruct(Type type);
    }
}
