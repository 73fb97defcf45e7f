/*
 * Video ads addressed by ad unit id: request, then show, each ending in a VideoAdResult, plus
 * per-unit availability, the seconds until the request times out, tracking data and cancelling.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public interface IVideoAdsService : IDisposable
    {
        void Init();

        bool IsSupported();

        IEnumerator<VideoAdResult> Request(string adUnitId);

        IEnumerator<VideoAdResult> Show(string adUnitId);

        bool IsAdAvailable(string adUnitId);

        int GetSecondsUntilRequestTimeout(string adUnitId);

        void SetTrackingData(string adUnitId, Dictionary<string, object> data);

        void Cancel(string adUnitId);
    }
}
