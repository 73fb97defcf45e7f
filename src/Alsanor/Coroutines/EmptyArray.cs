/*
 * Shares one zero-length array per element type, so empty arrays need not be allocated repeatedly.
 */
namespace Alsanor.Coroutines
{
    public static class EmptyArray<TResult>
    {
        public static readonly TResult[] Array = new TResult[0];
    }
}
