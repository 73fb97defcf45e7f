// Stand-in for StrangeIoC's InjectionBinder: the table of bindings; binding a key again replaces the earlier binding.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    /// <summary>
    /// Bind always stores a binding under a null name, because these bindings have no ToName as
    /// Strange's do, so GetBinding with a name finds nothing.
    /// </summary>
    public class InjectionBinder : IInjectionBinder
    {
        private readonly Dictionary<KeyValuePair<Type, object>, InjectionBinding> _bindings = new Dictionary<KeyValuePair<Type, object>, InjectionBinding>();

        public InjectionBinder()
        {
            injector = new Injector();
            injector.binder = this;
        }

        public IInjector injector { get; set; }

        public IInjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public IInjectionBinding Bind(Type key)
        {
            var binding = new InjectionBinding(this, key);
            _bindings[Key(key, null)] = binding;
            return binding;
        }

        public IInjectionBinding GetBinding(Type key, object name = null)
        {
            InjectionBinding binding;
            return _bindings.TryGetValue(Key(key, name), out binding) ? binding : null;
        }

        public object GetInstance(Type key, object name = null)
        {
            return ((Injector) injector).GetInstance(key, name);
        }

        public T GetInstance<T>()
        {
            return (T) GetInstance(typeof(T));
        }

        public void Unbind<T>()
        {
            Unbind(typeof(T));
        }

        public void Unbind(Type key, object name = null)
        {
            _bindings.Remove(Key(key, name));
        }

        private static KeyValuePair<Type, object> Key(Type key, object name)
        {
            return new KeyValuePair<Type, object>(key, name);
        }
    }
}
