using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Video;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Cliffhanger
{
    /// <summary>
    /// Plays one video from the streaming assets, full screen, until it ends or is skipped, then
    /// unloads its scene. A video that can not be read is skipped with a warning.
    /// </summary>
    public class CliffhangerController : SceneController<CliffhangerController, CliffhangerRoot>
    {
        private readonly WaitForCompletion finished = new WaitForCompletion();
        private bool isPlayable;

        /// <summary>
        /// Ends once the video is prepared or has failed to; onVideoReady runs at that point either
        /// way, so nothing waiting for the video is left waiting.
        /// </summary>
        public IEnumerator Init(string videoName, Action onVideoReady)
        {
            var prepared = new WaitForCompletion();
            var videoPlayer = SceneRoot.VideoPlayer;
            videoPlayer.prepareCompleted += source =>
            {
                isPlayable = true;
                prepared.Complete();
                onVideoReady();
            };
            videoPlayer.errorReceived += (source, message) =>
            {
                Log.Warn("video {0} can not be played: {1}", videoName, message);
                prepared.Complete();
                onVideoReady();
            };
            videoPlayer.url = Path.Combine(Application.streamingAssetsPath, videoName);
            videoPlayer.Prepare();

            return base.Init().ContinueWith(() => prepared.Await());
        }

        public IEnumerator Play()
        {
            if (isPlayable)
            {
                SceneRoot.SkipButton.onClick.AddListener(Finish);
                SceneRoot.VideoPlayer.loopPointReached += source => Finish();
                SceneRoot.VideoPlayer.Play();
            }
            else
            {
                finished.Complete();
            }

            return finished.Await().ContinueWith(() => SceneLoader.Unload(typeof(CliffhangerRoot)));
        }

        private void Finish()
        {
            SceneRoot.SkipButton.onClick.RemoveAllListeners();
            SceneRoot.VideoPlayer.Stop();
            finished.Complete();
        }
    }
}
