/*
 * Exposes a static Current context that holds a stack of enumerators, and reads that stack for
 * diagnostics. It can return the first call info found, build a text trace of every entry, or dump
 * the entries to the debug log. Each helper returns null or does nothing when Current is unset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Alsanor.Utils;

namespace Alsanor.Coroutines
{
    public class ExecutionContext
    {
        private readonly Stack<IEnumerator> _executionStack = new Stack<IEnumerator>();

        /// <summary>
        /// A plain static field, so one value is shared across all threads.
        /// </summary>
        public static ExecutionContext Current;

        public static string GetDebugCallInfo()
        {
            ExecutionContext context = Current;

            if (context != null)
            {
                // Stack enumeration starts at the most recently pushed entry, so the innermost
                // enumerator that has call info wins, and entries whose call info is null are
                // skipped.
                foreach (IEnumerator e in context._executionStack)
                {
                    string callInfo = e.GetCallInfo();

                    if (callInfo != null)
                    {
                        return callInfo;
                    }
                }
            }

            return null;
        }

        public static string GetTrace()
        {
            ExecutionContext context = Current;

            if (context != null)
            {
                var builder = new StringBuilder();
                foreach (IEnumerator e in context._executionStack)
                {
                    string callInfo = e.GetCallInfo();
                    // RuntimeHelpers.GetHashCode gives the identity hash and ignores any
                    // overridden GetHashCode, so two instances of one type can be told apart. The
                    // call info part may be blank.
                    builder.Append(string.Format("{0} ({1}) from: {2}\n", e.GetType(), RuntimeHelpers.GetHashCode(e),
                        callInfo));
                }

                return builder.ToString();
            }

            return null;
        }

        public static void Dump()
        {
            ExecutionContext context = Current;

            if (context != null)
            {
                foreach (IEnumerator e in context._executionStack)
                {
                    string callInfo = e.GetCallInfo();
                    Log.Debug(string.Format("{0} ({1}) from: {2}", e.GetType(), RuntimeHelpers.GetHashCode(e), callInfo));
                }
            }
        }
    }
}
