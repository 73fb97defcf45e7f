// Stand-in for StrangeIoC's IInjectionBinding: one mapping from a key to a concrete type, a singleton or a fixed value.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        Type key { get; }

        object name { get; }

        IInjectionBinding To<T>();

        IInjectionBinding To(Type type);

        IInjectionBinding ToSingleton();

        IInjectionBinding ToValue(object value);

        IInjectionBinding ToName(object name);
    }
}
