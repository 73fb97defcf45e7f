using strange.extensions.injector.api;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Bindings that live as long as one scene: bound when its controller is created, unbound when
    /// it is disposed.
    /// </summary>
    public interface IInjectionContext
    {
        void Bind(IInjectionBinder binder);

        void Unbind(IInjectionBinder binder);
    }
}
