using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Thresholds that decide when a feature is first shown, as read from the "tutorial" section
    /// of the constants.
    /// </summary>
    public class TutorialConstantConfig
    {
        /// <summary>
        /// Id of the scene whose unlock starts the video ad offers.
        /// </summary>
        [JsonProperty("scene_video_ad_level")]
        public string SceneVideoAdLevelThreshold;

        [JsonProperty("season_stars")]
        public int TutorialSeasonStarThreshold;

        [JsonProperty("photobook_stars")]
        public int PhotobookStarThreshold;
    }
}
