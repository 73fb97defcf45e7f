// Stand-in for MoPubManager: the rewarded video events, raised by the stand-in MoPub.
using System;

public static class MoPubManager
{
    public static event Action<string> onRewardedVideoLoadedEvent;

    /// <summary>
    /// Unlike the SDK, this stub never raises the failed, expired, clicked or leaving-application
    /// events, because no method here invokes them.
    /// </summary>
    public static event Action<string> onRewardedVideoFailedEvent;

    public static event Action<string> onRewardedVideoExpiredEvent;

    public static event Action<string> onRewardedVideoShownEvent;

    public static event Action<string> onRewardedVideoClickedEvent;

    public static event Action<string> onRewardedVideoFailedToPlayEvent;

    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    public static event Action<string> onRewardedVideoClosedEvent;

    public static event Action<string> onRewardedVideoLeavingApplicationEvent;

    internal static void RewardedVideoLoaded(string adUnitId)
    {
        onRewardedVideoLoadedEvent?.Invoke(adUnitId);
    }

    internal static void RewardedVideoShown(string adUnitId)
    {
        onRewardedVideoShownEvent?.Invoke(adUnitId);
    }

    internal static void RewardedVideoFailedToPlay(string errorMessage)
    {
        onRewardedVideoFailedToPlayEvent?.Invoke(errorMessage);
    }

    internal static void RewardedVideoReceivedReward(RewardedVideoData data)
    {
        onRewardedVideoReceivedRewardEvent?.Invoke(data);
    }

    internal static void RewardedVideoClosed(string adUnitId)
    {
        onRewardedVideoClosedEvent?.Invoke(adUnitId);
    }

    public class RewardedVideoData
    {
        public string adUnitId;
        public string currencyType;
        public float amount;

        public override string ToString()
        {
            return string.Format("adUnitId: {0}, currencyType: {1}, amount: {2}", adUnitId, currencyType, amount);
        }
    }
}
