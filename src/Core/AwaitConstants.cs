/*
 * Cached WaitForSeconds objects that coroutines yield directly, so no new wait object is allocated
 * on each yield. One instance can be yielded by several coroutines at once.
 */
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Shared waits to yield in coroutines.
    /// </summary>
    public static class AwaitConstants
    {
        public static readonly WaitForSeconds WaitTenthSecond = new WaitForSeconds(0.1f);
        public static readonly WaitForSeconds WaitQuaterSecond = new WaitForSeconds(0.25f);
        public static readonly WaitForSeconds WaitHalfSecond = new WaitForSeconds(0.5f);
        public static readonly WaitForSeconds WaitOneSecond = new WaitForSeconds(1f);
        public static readonly WaitForSeconds WaitTwoSeconds = new WaitForSeconds(2f);
    }
}
