using System.Collections;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Logs the device in to the game server; the user context is there once Authenticate ends.
    /// </summary>
    public interface IAuthenticator
    {
        IEnumerator Authenticate();
    }
}
