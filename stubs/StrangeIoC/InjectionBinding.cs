// Stand-in for StrangeIoC's InjectionBinding: keeps the concrete type, the singleton or value instance, and whether that instance still needs injecting.
using System;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    /// <summary>
    /// Only ToSingleton and ToValue exist, not Strange's To or ToName: without a value, the key
    /// type itself is built.
    /// </summary>
    public class InjectionBinding : IInjectionBinding
    {
        private readonly InjectionBinder _binder;

        public InjectionBinding(InjectionBinder binder, Type key)
        {
            _binder = binder;
            this.key = key;
            concreteType = key;
        }

        public Type key { get; private set; }

        public Type concreteType { get; private set; }

        public bool isSingleton { get; private set; }

        public bool isValue { get; private set; }

        public object value { get; internal set; }

        internal bool needsInjection;

        public IInjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            isSingleton = true;
            isValue = true;
            this.value = value;
            concreteType = value == null ? key : value.GetType();
            needsInjection = value != null;
            return this;
        }
    }
}
