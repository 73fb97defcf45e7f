/*
 * Returns the call info of an object that is a CallInfoProvider, or null for anything else,
 * including null.
 */
namespace Alsanor.Coroutines
{
    public static class CallInfoExtension
    {
        public static string GetCallInfo(this object obj)
        {
            var callInfoProvider = obj as CallInfoProvider;
            return callInfoProvider == null ? null : callInfoProvider.GetCallInfo();
        }
    }
}
