using System.Collections.Generic;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The admin tool of SBS. The SBS client of this build offers no admin tool, so no command is
    /// ever pending.
    /// </summary>
    public class SBSAdminToolService : IAdminToolService
    {
        public IEnumerator<bool> ApplyPendingCommands()
        {
            return Coroutines.Coroutines.Yield(false);
        }
    }
}
