using System.Collections.Generic;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A step that runs as a coroutine; its result is the enumerator's Current once it has ended.
    /// </summary>
    public interface IResultCommandAsync<T>
    {
        IEnumerator<T> Execute();
    }
}
