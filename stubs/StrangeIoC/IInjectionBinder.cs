// Stand-in for StrangeIoC's IInjectionBinder: maps keys (types, optionally named) to bindings and resolves them through its injector.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();

        IInjectionBinding Bind(Type key);

        IInjectionBinding GetBinding(Type key, object name = null);

        void Unbind<T>();

        void Unbind(Type key, object name = null);
    }
}
