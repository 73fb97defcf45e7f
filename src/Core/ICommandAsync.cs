using System.Collections;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A step that runs as a coroutine; the caller drives the returned enumerator to its end.
    /// </summary>
    public interface ICommandAsync
    {
        IEnumerator Execute();
    }
}
