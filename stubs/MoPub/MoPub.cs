// Stand-in for the MoPub SDK's static API: a rewarded video loads the frame after its request and, once shown, pays its reward and closes after about a second of game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPub
{
    private const float VideoSeconds = 1f;
    private static readonly HashSet<string> LoadedAdUnits = new HashSet<string>();

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Debug.Log("[MoPub] rewarded video plugins for " + string.Join(", ", adUnitIds));
    }

    public static void initializeRewardedVideo()
    {
        Debug.Log("[MoPub] rewarded video initialised");
    }

    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings = null, string keywords = null)
    {
        // Unlike the SDK, nothing is fetched: every request loads on the next frame, and the
        // mediation settings and keywords are ignored.
        EngineLoop.NextFrame(() =>
        {
            LoadedAdUnits.Add(adUnitId);
            MoPubManager.RewardedVideoLoaded(adUnitId);
        });
    }

    public static bool hasRewardedVideo(string adUnitId)
    {
        return LoadedAdUnits.Contains(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        if (!LoadedAdUnits.Remove(adUnitId))
        {
            EngineLoop.NextFrame(() => MoPubManager.RewardedVideoFailedToPlay("No rewarded video loaded for " + adUnitId));
            return;
        }

        EngineLoop.NextFrame(() => MoPubManager.RewardedVideoShown(adUnitId));
        After(VideoSeconds, () =>
        {
            // Every reward here is 1 of Reward, whatever the ad unit.
            MoPubManager.RewardedVideoReceivedReward(new MoPubManager.RewardedVideoData { adUnitId = adUnitId, currencyType = "Reward", amount = 1f });
            MoPubManager.RewardedVideoClosed(adUnitId);
        });
    }

    private static void After(float seconds, Action action)
    {
        float due = Time.time + seconds;

        void Poll()
        {
            if (Time.time >= due)
            {
                action();
            }
            else
            {
                EngineLoop.NextFrame(Poll);
            }
        }

        EngineLoop.NextFrame(Poll);
    }
}
