// Stand-in for Unity's audio: an AudioClip is a blank sound of a set length; an AudioSource plays nothing but counts as playing until its clip's length has passed (or until stopped, when looping).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds the clip lasts; 0 for a blank clip.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;
        private float _pausedAt = -1f;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return _playing && isActiveAndEnabled && clip != null && (loop || Time.time - _startTime < clip.length); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }

            _playing = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = -1f;
        }

        /// <summary>Stops where the clip is; UnPause goes on from there.</summary>
        public void Pause()
        {
            if (_playing)
            {
                _playing = false;
                _pausedAt = Time.time - _startTime;
            }
        }

        public void UnPause()
        {
            if (_pausedAt >= 0f)
            {
                _playing = true;
                _startTime = Time.time - _pausedAt;
                _pausedAt = -1f;
            }
        }
    }
}
