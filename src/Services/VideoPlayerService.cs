using UnityEngine;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Plays videos with the video player prefab of the start-up.
    /// </summary>
    public class VideoPlayerService : IVideoPlayer
    {
        private readonly GameObject videoPlayerPrefab;

        public VideoPlayerService(GameObject videoPlayerPrefab)
        {
            this.videoPlayerPrefab = videoPlayerPrefab;
        }
    }
}
