using System;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Builds commands and controllers: a new instance from the given constructor arguments, with
    /// its [Inject] properties then filled by the injector.
    /// </summary>
    public class InjectionFactory
    {
        private readonly IInjector injector;

        public InjectionFactory(IInjector injector)
        {
            this.injector = injector;
        }

        public T Create<T>(params object[] args)
        {
            return (T) Create(typeof(T), args);
        }

        public object Create(Type type, params object[] args)
        {
            args = args ?? new object[] { null };
            // An array of another element type (Create<T>(sprites)) arrives as args itself by
            // array covariance; it is the one argument.
            if (args.GetType() != typeof(object[]))
            {
                args = new object[] { args };
            }
            var instance = Construct(type, args);
            injector.Inject(instance);
            return instance;
        }

        /// <summary>
        /// Picks the public constructor whose parameters take the arguments in order; a missing
        /// trailing argument is filled with the parameter's default value.
        /// </summary>
        private static object Construct(Type type, object[] args)
        {
            foreach (var constructor in type.GetConstructors().OrderBy(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                object[] values;
                if (TryMatch(parameters, args, out values))
                {
                    try
                    {
                        return constructor.Invoke(values);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }

            throw new ArgumentException(string.Format("{0} has no constructor taking ({1})", type,
                string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name).ToArray())));
        }

        private static bool TryMatch(ParameterInfo[] parameters, object[] args, out object[] values)
        {
            values = null;
            if (args.Length > parameters.Length)
            {
                return false;
            }

            var result = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var parameterType = parameters[i].ParameterType;
                if (i >= args.Length)
                {
                    if (!parameters[i].HasDefaultValue)
                    {
                        return false;
                    }

                    result[i] = parameters[i].DefaultValue;
                    continue;
                }

                if (args[i] == null)
                {
                    if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
                    {
                        return false;
                    }
                }
                else if (!parameterType.IsInstanceOfType(args[i]))
                {
                    // A number may widen as the compiler would, e.g. an int argument for a float.
                    if (!parameterType.IsPrimitive || !args[i].GetType().IsPrimitive)
                    {
                        return false;
                    }

                    result[i] = Convert.ChangeType(args[i], parameterType);
                    continue;
                }

                result[i] = args[i];
            }

            values = result;
            return true;
        }
    }
}
