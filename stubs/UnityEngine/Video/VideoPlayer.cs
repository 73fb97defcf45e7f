// Stand-in for UnityEngine.Video.VideoPlayer: shows nothing. Prepare answers on the next frame, prepared when the url names a file (a path or file:// URL) and an error otherwise; a prepared video plays for no time, so it reaches its end on the frame after Play.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool _prepared;
        private bool _playing;

        public event EventHandler prepareCompleted;

        public event EventHandler loopPointReached;

        public event ErrorEventHandler errorReceived;

        public string url { get; set; }

        public void Prepare()
        {
            EngineLoop.NextFrame(() =>
            {
                string path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring("file://".Length)) : url;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    errorReceived?.Invoke(this, "Cannot read file " + url);
                    return;
                }

                _prepared = true;
                prepareCompleted?.Invoke(this);
            });
        }

        public void Play()
        {
            if (!_prepared)
            {
                return;
            }

            _playing = true;
            EngineLoop.NextFrame(() =>
            {
                if (_playing)
                {
                    _playing = false;
                    loopPointReached?.Invoke(this);
                }
            });
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
