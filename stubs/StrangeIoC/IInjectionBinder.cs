// Stand-in for StrangeIoC's IInjectionBinder: maps keys (types, optionally named) to bindings and resolves them through its injector.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjector injector { get; set; }

        IInjectionBinding Bind<T>();

        IInjectionBinding Bind(Type key);

        IInjectionBinding GetBinding<T>();

        IInjectionBinding GetBinding(Type key, object name = null);

        object GetInstance(Type key, object name = null);

        T GetInstance<T>();

        void Unbind<T>();

        void Unbind(Type key, object name = null);
    }
}
