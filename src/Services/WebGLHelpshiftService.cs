/*
 * Implements IHelpshiftService for WebGL. Both FAQ calls pass one fixed URL to OpenWindow, and the
 * single-FAQ id is ignored. The notification event is never raised, which is why warning 0067
 * (event never used) is disabled around the class.
 */
using System;

namespace Alsanor.Adv5.Services
{
#pragma warning disable 0067
  public class WebGLHelpshiftService : IHelpshiftService
  {
    private const string HelpshiftUrl = "https://helpdesk.example/faq/?p=web";

    public event Action<int> OnDidReceiveNewNotification;

    private static void OpenWindow(string url)
    {
    }

    public void Init()
    {
      // do nothing here because those service is a stub implementation
    }

    public void Dispose()
    {
      OnDidReceiveNewNotification = delegate { };
    }

    public void DisplayFAQ()
    {
      OpenWindow(HelpshiftUrl);
    }

    public void DisplaySingleFAQ(string id)
    {
      OpenWindow(HelpshiftUrl);
    }

    public void RequestNotificationCountUpdate()
    {
    }
  }
#pragma warning restore 0067
}
