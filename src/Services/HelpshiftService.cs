/*
 * Wraps the Helpshift SDK to show FAQ screens and pass support notification counts on to
 * subscribers. Init must run first. It installs the SDK and registers the user identifier. It adds
 * campaign properties built from payment, chapter and seasonal state. Then it finds or creates a
 * GameObject holding HelpshiftServiceProxy and subscribes to that proxy's events. The proxy's
 * public methods take string arguments, turn counts into ints and raise events, which the service
 * forwards as OnDidReceiveNewNotification. When a session ends or the app returns from background,
 * the service requests a fresh count. Dispose detaches these handlers and drops the SDK
 * references.
 */
using System;
using System.Collections.Generic;
using Helpshift;
using Helpshift.Campaigns;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;
using Log = NLog.Log;

namespace Alsanor.Adv5.Services
{
  public static class HelpshiftConstants
  {
    public static class Questions
    {
      public static string MergeGameState = "2227";
    }
  }

  public class HelpshiftService : IHelpshiftService
  {
    readonly Log Log = Log.Logger<HelpshiftService>();

    private HelpshiftSdk helpshift;
    /// <summary>
    /// Passed to registerForPush during InitHelpshift.
    /// </summary>
    private const string FCMSenderId = "YOUR_FCM_SENDER_ID";

    /// <summary>
    /// Used to look up an existing proxy object first, so a later Init reuses it instead of
    /// creating a second one.
    /// </summary>
    private const string ProxyGameObjectName = "HelpshiftServiceProxy";
    private HelpshiftServiceProxy proxy;

    private HelpshiftCampaigns campaigns;

    /// <summary>
    /// Starts as an empty lambda, so the forwarding handlers can raise it with no subscribers
    /// without a null check.
    /// </summary>
    public event Action<int> OnDidReceiveNewNotification = unit => { };

    [Inject] public LifeCycleService LifeCycleService { private get; set; }
    [Inject] public PaymentStateService PaymentStateService { private get; set; }
    [Inject] public SceneStateService SceneStateService { private get; set; }
    [Inject] public SeasonalStateService SeasonalStateService { private get; set; }
    [Inject] public ClientConfigService ClientConfigService { private get; set; }
    [Inject] public IFacebookService FacebookService { private get; set; }

    /// <summary>
    /// InitHelpshift and InitCampaigns return early once their instances exist. InitProxy has no
    /// such guard, so every call subscribes its handlers again.
    /// </summary>
    public void Init()
    {
      InitHelpshift();
      InitCampaigns();
      InitProxy();
    }

    public void DisplayFAQ()
    {
      // Tags are rebuilt on every call, so buyer, Facebook and resolution changes since the last
      // display are sent along.
      helpshift.updateMetaData(CreateTags());
      helpshift.showFAQs();
    }

    public void DisplaySingleFAQ(string id)
    {
      helpshift.updateMetaData(CreateTags());
      helpshift.showSingleFAQ(id);
    }

    public void RequestNotificationCountUpdate()
    {
      // The count is not returned here; it arrives later through the proxy's
      // didReceiveNotificationCount and then HandleNotificationCountUpdate.
      helpshift.getNotificationCount(true);
    }

    public void Dispose()
    {
      LifeCycleService.OnReturnFromBackground -= OnReturnFromBackground;

      // Replacing the event with an empty delegate drops all outside subscribers while keeping it
      // non-null for any late raise.
      OnDidReceiveNewNotification = delegate { };
      // proxy is only set by InitProxy, so this check covers Dispose being called before Init.
      if (proxy != null)
      {
        proxy.OnDidReceiveNotification -= HandleNewNotification;
        proxy.OnDidReceiveNotificationCountUpdate -= HandleNotificationCountUpdate;
        proxy.OnHelpshiftSessionEnded -= HandleSessionEnded;
      }

      helpshift = null;
      campaigns = null;
    }

    private void InitHelpshift()
    {
      if (helpshift != null)
      {
        Log.Info("Helpshift has already been initialized!");
        return;
      }

      helpshift = HelpshiftSdk.getInstance();
      helpshift.install();
      helpshift.registerForPush(FCMSenderId);

      helpshift.registerDelegates();
      // The SDK is tied to the user id from the current authentication context, the same id
      // CreateCampaignProperties sends as user_id.
      helpshift.setUserIdentifier(Authentication.GetUserContext().user_id);
    }

    private void InitCampaigns()
    {
      if (campaigns != null)
      {
        Log.Info("Helpshift campaigns have already been initialized!");
        return;
      }

      campaigns = HelpshiftCampaigns.getInstance();
      campaigns.AddProperties(CreateCampaignProperties());
    }

    private void InitProxy()
    {
      // Runs after the SDK calls in Init, so the handlers are attached once the SDK is set up.
      proxy = CreateServiceProxy();
      proxy.OnDidReceiveNotification += HandleNewNotification;
      proxy.OnDidReceiveNotificationCountUpdate += HandleNotificationCountUpdate;
      proxy.OnHelpshiftSessionEnded += HandleSessionEnded;

      LifeCycleService.OnReturnFromBackground += OnReturnFromBackground;
    }

    private HelpshiftServiceProxy CreateServiceProxy()
    {
      var go = GameObject.Find(ProxyGameObjectName);
      if (go == null)
      {
        go = new GameObject();
        go.name = ProxyGameObjectName;
        go.AddComponent<DontDestroyOnLoad>();
        go.AddComponent<HelpshiftServiceProxy>();
      }
      // If an object with this name exists but lacks the component, Unity's GetComponent returns
      // null, and the subscriptions in InitProxy would then fail.
      return go.GetComponent<HelpshiftServiceProxy>();
    }

    private Dictionary<string, object> CreateCampaignProperties()
    {
      var properties = new Dictionary<string, object>
      {
        {"user_id", Authentication.GetUserContext().user_id},
        {"buyer", PaymentStateService.IsBuyer()},
        {"current_chapter", SceneStateService.GetLatestChapterNumber()}
      };
      // Season keys are added only while a seasonal event is active; otherwise the dictionary has
      // just the three base keys.
      if (SeasonalStateService.IsSeasonalActive)
      {
        properties["season"] = SeasonalStateService.SeasonalState.Id;
        properties["season_amount"] = SeasonalStateService.SeasonalState.CollectedIsoItems.Count;
      }
      return properties;
    }

    /// <summary>
    /// Example trace: a buyer logged in to Facebook with resolution "sd" gets hs-tags ["sd",
    /// "paid", "fb", "sd"]. A non-buyer who is not logged in gets only the resolution string.
    /// </summary>
    private Dictionary<string, object> CreateTags()
    {
      var assetResolution = ClientConfigService.GetClientAssetResolution();
      var hsTags = new List<string> {assetResolution};
      if (PaymentStateService.IsBuyer())
      {
        hsTags.Add("paid");
      }
      if (FacebookService.IsLoggedIn())
      {
        hsTags.Add("fb");
      }
      if (ClientConfigService.GetClientAssetResolution() == "sd")
      {
        hsTags.Add("sd");
      }
      return new Dictionary<string, object>
      {
        { "hs-tags", hsTags.ToArray() }
      };
    }

    /// <summary>
    /// Both proxy events forward to the same public event, so subscribers cannot tell a new
    /// notification from a count update.
    /// </summary>
    private void HandleNewNotification(int count)
    {
      OnDidReceiveNewNotification(count);
    }

    private void HandleNotificationCountUpdate(int count)
    {
      OnDidReceiveNewNotification(count);
    }

    private void HandleSessionEnded()
    {
      RequestNotificationCountUpdate();
    }

    private void OnReturnFromBackground()
    {
      RequestNotificationCountUpdate();
    }
  }

  /// <summary>
  /// Unity component that turns string callbacks into typed C# events. Each event starts with an
  /// empty lambda, so raising it needs no subscriber.
  /// </summary>
  public class HelpshiftServiceProxy : MonoBehaviour
  {
    public event Action OnHelpshiftSessionEnded = () => { };
    public event Action<int> OnDidReceiveNotificationCountUpdate = unit => { };
    public event Action<int> OnDidReceiveNotification = unit => { };

    /// <summary>
    /// The message text is ignored; only the fact that the session ended is passed on.
    /// </summary>
    public void helpshiftSessionEnded(string message)
    {
      OnHelpshiftSessionEnded();
    }

    public void didReceiveNotificationCount(string count)
    {
      int value = Parse(count);
      OnDidReceiveNotificationCountUpdate(value);
    }

    public void didReceiveNotification(string count)
    {
      int value = Parse(count);
      OnDidReceiveNotification(value);
    }

    /// <summary>
    /// Falls back to 0 on bad input: "3" gives 3, while null, "" or "abc" give 0.
    /// </summary>
    private int Parse(string count)
    {
      int value = 0;
      return int.TryParse(count, out value) ? value : 0;
    }
  }
}
