// Stand-in for StrangeIoC's IInjectionBinding: one mapping from a key to a concrete type, a singleton or a fixed value.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        IInjectionBinding ToSingleton();

        IInjectionBinding ToValue(object value);
    }
}
