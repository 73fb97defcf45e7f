using System;
using System.Collections.Generic;
using Alsanor.Services.Identity;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Links the game user to a Facebook identity; the merge handler picks which user's state
    /// is kept when the Facebook identity already belongs to another user.
    /// </summary>
    public interface IIdentityService
    {
        void Init();

        IEnumerator<IdentityResult> AssociateWithFacebook(Func<string, string, IEnumerator<string>> mergeHandler);
    }
}
