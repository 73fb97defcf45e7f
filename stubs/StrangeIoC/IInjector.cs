// Stand-in for StrangeIoC's IInjector: fills the [Inject] properties of an object and builds instances for bound types.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjector
    {
        IInjectionBinder binder { get; set; }

        object Inject(object target);
    }
}
