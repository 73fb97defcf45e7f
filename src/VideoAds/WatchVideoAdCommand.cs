/*
 * Base for commands that play one video ad; subclasses supply the ad unit id, the tracking data
 * and what to do with the result. Execute registers the tracking data plus the video id for that
 * unit, loads the ad scene additively, runs its controller and passes the outcome to HandleResult.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.VideoAds
{
    public abstract class WatchVideoAdCommand : ICommandAsync
    {
        [Inject] public SceneLoader SceneLoader { private get; set; }
        [Inject] public IVideoAdsService VideoAdsService { private get; set; }

        private readonly string videoId;

        protected WatchVideoAdCommand(string videoId)
        {
            this.videoId = videoId;
        }

        public IEnumerator Execute()
        {
            var trackingData = GetTrackingData();
            // Dictionary.Add throws if the subclass's data already holds the video id key.
            trackingData.Add(TrackingKeys.VideoAds.VideoId, videoId);
            VideoAdsService.SetTrackingData(GetAdUnitId(), trackingData);

            return SceneLoader.Load<VideoAdsController>(typeof(VideoAdsRoot), UnityEngine.SceneManagement.LoadSceneMode.Additive, true)
                .ContinueWith(controller => controller.InitAndAwait(GetAdUnitId()))
                .ContinueWith(result => { HandleResult(result); });
        }
        
        protected abstract string GetAdUnitId();
        protected abstract Dictionary<string, object> GetTrackingData();
        protected abstract void HandleResult(VideoAdResult result);
    }
}
