/*
 * Debug tracing helpers whose calls, including the evaluation of their arguments, are removed at
 * compile time unless COROUTINE_TRACE is defined. The operation overload logs a warning prefixed
 * with the operation's identity hash and call info.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Alsanor.Utils;

namespace Alsanor.Coroutines.Internal
{
    public static class Tracer
    {
        [Conditional("COROUTINE_TRACE")]
        public static void Trace(this AYieldOperation yieldOperation, string message, params object[] objects)
        {
            string text = string.Format(message, objects);
            Log.Warning(RuntimeHelpers.GetHashCode(yieldOperation) + " - " + yieldOperation.GetCallInfo() + ": " + text);
        }

        [Conditional("COROUTINE_TRACE")]
        public static void Trace(string message, params object[] objects)
        {
            Log.InfoFormatted(message, objects);
        }
    }
}
