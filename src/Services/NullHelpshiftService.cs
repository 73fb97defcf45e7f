/*
 * Implements IHelpshiftService with no SDK behind it: the FAQ calls only write log lines, the
 * count request does nothing, and the notification event is never raised.
 */
using System;
using Log = NLog.Log;

namespace Alsanor.Adv5.Services
{
  public class NullHelpshiftService : IHelpshiftService
  {
    readonly Log Log = Log.Logger<NullHelpshiftService>();

    /// <summary>
    /// No initial handler, so this stays null until someone subscribes or Dispose runs.
    /// </summary>
    public event Action<int> OnDidReceiveNewNotification;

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
      Log.Info("DisplayFAQ");
    }

    public void DisplaySingleFAQ(string id)
    {
      // Logged under the same DisplayFAQ prefix, with the id appended.
      Log.Info("DisplayFAQ: " + id);
    }

    public void RequestNotificationCountUpdate()
    {
    }
  }
}
