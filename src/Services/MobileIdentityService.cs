/*
 * Links the player to Facebook. It passes the current Facebook access token's user id and token
 * string, together with the caller's merge handler, to a FacebookIdentityService built in Init on
 * SBS networking.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Alsanor.Coroutines;
using Alsanor.Services.Identity;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
  public class MobileIdentityService : IIdentityService
  {
    private FacebookIdentityService facebookIdentityService;

    public void Init()
    {
      facebookIdentityService = new FacebookIdentityService(SBS.Networking);
    }

    public IEnumerator<IdentityResult> AssociateWithFacebook(Func<string, string, IEnumerator<string>> mergeHandler)
    {
      // Needs Init first and a logged-in Facebook session; AccessToken.CurrentAccessToken is null
      // otherwise.
      return facebookIdentityService.AssociateWithFacebook(AccessToken.CurrentAccessToken.UserId,
        AccessToken.CurrentAccessToken.TokenString, mergeHandler);
    }
  }
}
