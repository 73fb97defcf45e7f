/*
 * Implements IVideoAdsService without contacting any ad network: every ad unit is reported as
 * supported and available, Request finishes at once with Success, and Show waits two
 * AwaitConstants.WaitTwoSeconds steps before yielding Success. Init, Dispose, Cancel and
 * SetTrackingData do nothing, so callers can run the whole request-and-show flow against it.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Services
{
    public class NullVideoAdsService : IVideoAdsService
    {
        public void Dispose()
        {
        }

        public bool IsSupported()
        {
            return true;
        }

        public void Init()
        {
        }

        public IEnumerator<VideoAdResult> Show(string adUnitId)
        {
            return Coroutines.Coroutines
                             .Yield(AwaitConstants.WaitTwoSeconds)
                             .ContinueWith(() => AwaitConstants.WaitTwoSeconds)
                             .ContinueWith(() => VideoAdResult.Success);
        }

        public bool IsAdAvailable(string adUnitId)
        {
            return true;
        }

        public int GetSecondsUntilRequestTimeout(string adUnitId)
        {
            // A fixed 30 whatever the ad unit; the id is ignored by every member.
            return 30;
        }

        public IEnumerator<VideoAdResult> Request(string adUnitId)
        {
            return Coroutines.Coroutines.Yield(VideoAdResult.Success);
        }

        public void SetTrackingData(string adUnitId, Dictionary<string, object> data)
        {
        }

        public void Cancel(string adUnitId)
        {
        }
    }
}
