using System.Collections;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Loads the remote configs once and hands out each one by its key.
    /// </summary>
    public interface IConfigProvider
    {
        IEnumerator Init();

        JSONNode GetConfig(string configName);
    }
}
