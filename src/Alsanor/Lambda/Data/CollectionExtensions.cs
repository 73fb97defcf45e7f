/*
 * Exposes a collection's IsReadOnly flag as an extension method spelled IsReadonly.
 */
using System.Collections.Generic;

namespace Alsanor.Lambda.Data
{
    public static class CollectionExtensions
    {
        public static bool IsReadonly<T>(this ICollection<T> collection)
        {
            return collection.IsReadOnly;
        }
    }
}
