using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The photos, read from the "photos" list of the photobook config; its optional "first" list names
    /// the photos handed out before all others, in that order.
    /// </summary>
    public class PhotobookConfigService
    {
        private List<PhotoConfig> configs = new List<PhotoConfig>();

        public IEnumerable<PhotoConfig> FirstPhotos { get; private set; }

        public IEnumerable<PhotoConfig> OtherPhotos { get; private set; }

        /// <summary>
        /// The photos of the chapters reached so far, by character id, each list in config order.
        /// Filled by UpdateAvailablePhotoConfigs.
        /// </summary>
        public Dictionary<string, List<PhotoConfig>> AvailablePhotoConfigs { get; private set; }

        public PhotobookConfigService()
        {
            FirstPhotos = new List<PhotoConfig>();
            OtherPhotos = new List<PhotoConfig>();
            AvailablePhotoConfigs = new Dictionary<string, List<PhotoConfig>>();
        }

        public void Init(JSONNode json)
        {
            var photobookJson = json.Unwrap();
            configs = JsonConvert.DeserializeObject<List<PhotoConfig>>(photobookJson["photos"].ToString());
            var firstIds = photobookJson.HasKey("first")
                ? JsonConvert.DeserializeObject<List<string>>(photobookJson["first"].ToString())
                : new List<string>();

            FirstPhotos = firstIds.Select(GetConfig).Where(config => config != null).ToList();
            OtherPhotos = configs.Where(config => !firstIds.Contains(config.PhotoId)).ToList();
        }

        /// <summary>
        /// Null for a null or unknown id, e.g. when no photo is being collected.
        /// </summary>
        public PhotoConfig GetConfig(string photoId)
        {
            return configs.FirstOrDefault(config => config.PhotoId == photoId);
        }

        public string GetCharacterIdFromPhoto(string photoId)
        {
            var config = GetConfig(photoId);
            return config == null ? null : config.CharacterId;
        }

        public void UpdateAvailablePhotoConfigs(int latestChapter)
        {
            AvailablePhotoConfigs = configs
                .Where(config => config.ChapterNumber <= latestChapter)
                .GroupBy(config => config.CharacterId)
                .ToDictionary(group => group.Key, group => group.ToList());
        }
    }
}
