// Stand-in for Unity's AudioSource: holds its settings and plays nothing. A sound plays from Play
// until Stop, or, unless the source loops, until its clip's length has passed (a blank clip, 0 s
// long, ends after the frame it started in). A disabled source does not play.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private int startFrame, oneShotFrame = -1;
        private float startTime, oneShotEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                bool main = playing && clip != null && (loop || Time.frameCount == startFrame || Time.unscaledTime < startTime + clip.length);
                return main || Time.frameCount == oneShotFrame || Time.unscaledTime < oneShotEnd;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            startFrame = Time.frameCount;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; oneShotFrame = -1; oneShotEnd = 0f; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotFrame = Time.frameCount;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length);
        }
    }
}
