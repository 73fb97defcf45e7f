/*
 * Identity service for WebGL with no Facebook step: Init is empty, and AssociateWithFacebook
 * yields AssociationSuccess at once without calling the merge handler.
 */
using System;
using System.Collections.Generic;
using Alsanor.Coroutines;
using Alsanor.Services.Identity;

namespace Alsanor.Adv5.Services
{
  public class WebGLIdentityService : IIdentityService
  {
    public void Init()
    {
    }

    public IEnumerator<IdentityResult> AssociateWithFacebook(Func<string, string, IEnumerator<string>> mergeHandler)
    {
      return Coroutines.Coroutines.Yield(IdentityResult.AssociationSuccess);
    }
  }
}
