// Stand-in for StrangeIoC's Injector: builds bound types by reflection (constructor arguments resolved from the binder) and sets every [Inject] property, whatever the setter's visibility, inherited ones included.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    /// <summary>
    /// Builds a bound type and then sets its [Inject] properties from the binder, but unlike
    /// Strange it calls no [PostConstruct] method after injection, so any setup placed there never
    /// runs in this stub.
    /// </summary>
    public class Injector : IInjector
    {
        private const int MaxDepth = 100;
        private static readonly Dictionary<Type, List<KeyValuePair<PropertyInfo, Inject>>> InjectionPoints = new Dictionary<Type, List<KeyValuePair<PropertyInfo, Inject>>>();
        private int _depth;

        public IInjectionBinder binder { get; set; }

        public object Inject(object target)
        {
            return Inject(target, true);
        }

        public object Inject(object target, bool attemptConstructorInjection)
        {
            if (target == null)
            {
                return null;
            }

            foreach (var point in GetInjectionPoints(target.GetType()))
            {
                object value = Resolve(point.Key.PropertyType, point.Value.name, target.GetType(), point.Key.Name);
                point.Key.GetSetMethod(true).Invoke(target, new[] { value });
            }

            return target;
        }

        public object GetInstance(Type key, object name)
        {
            var binding = (InjectionBinding) binder.GetBinding(key, name);
            if (binding == null)
            {
                throw new InjectionException("InjectionBinder has no binding for:\n\tkey: " + key + "\n\tname: " + (name ?? "null"));
            }

            return Instantiate(binding);
        }

        private object Resolve(Type key, object name, Type targetType, string propertyName)
        {
            if (binder.GetBinding(key, name) == null)
            {
                throw new InjectionException("Attempt to instantiate a null binding. Nothing is bound to " + key + (name == null ? "" : " named " + name) + ", needed by " + targetType + "." + propertyName);
            }

            return GetInstance(key, name);
        }

        private object Instantiate(InjectionBinding binding)
        {
            if (binding.isValue || (binding.isSingleton && binding.value != null))
            {
                if (binding.needsInjection)
                {
                    binding.needsInjection = false;
                    Guarded(binding.key, () => Inject(binding.value));
                }

                return binding.value;
            }

            object instance = Guarded(binding.key, () => Create(binding.concreteType));
            if (binding.isSingleton)
            {
                binding.value = instance;
            }

            Guarded(binding.key, () => Inject(instance));
            return instance;
        }

        private object Create(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InjectionException("InjectionBinder cannot instantiate " + type + ": it is abstract or an interface. Bind it To a concrete type.");
            }

            foreach (var constructor in type.GetConstructors().OrderBy(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => binder.GetBinding(p.ParameterType) != null))
                {
                    return constructor.Invoke(parameters.Select(p => GetInstance(p.ParameterType, null)).ToArray());
                }
            }

            throw new InjectionException("InjectionBinder cannot instantiate " + type + ": no public constructor whose arguments are all bound.");
        }

        private object Guarded(Type key, Func<object> action)
        {
            if (++_depth > MaxDepth)
            {
                _depth = 0;
                throw new InjectionException("Injection of " + key + " is infinitely recursive: check the bindings for a dependency loop.");
            }

            try
            {
                return action();
            }
            finally
            {
                _depth = Math.Max(0, _depth - 1);
            }
        }

        private static List<KeyValuePair<PropertyInfo, Inject>> GetInjectionPoints(Type type)
        {
            if (!InjectionPoints.TryGetValue(type, out var points))
            {
                points = new List<KeyValuePair<PropertyInfo, Inject>>();
                var seen = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = property.GetCustomAttribute<Inject>(true);
                        if (attribute != null && property.GetSetMethod(true) != null && seen.Add(property.Name))
                        {
                            points.Add(new KeyValuePair<PropertyInfo, Inject>(property, attribute));
                        }
                    }
                }

                InjectionPoints[type] = points;
            }

            return points;
        }
    }
}
