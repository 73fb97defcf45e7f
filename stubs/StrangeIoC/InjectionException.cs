// Stand-in for StrangeIoC's InjectionException: thrown when a type cannot be resolved or built.
using System;

namespace strange.extensions.injector.api
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }
}
