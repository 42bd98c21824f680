// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: state only. A playing source
// advances its time with the frames (unscaled) and stops at the clip's end unless it
// loops; PlayOneShot records the clips it was given. Nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AudioClip
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream argument is dropped here, while Unity uses it to make a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed partial class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_Playing = new List<AudioSource>();

        static AudioSource()
        {
            PlayerLoop.onLateFrame += Advance;
            PlayerLoop.onReset += s_Playing.Clear;
        }

        readonly List<AudioClip> _oneShots = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null) return;
            time = 0f;
            isPlaying = true;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored in this stub; in Unity it scales the volume of the one-shot.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) _oneShots.Add(clip);
        }

        /// <summary>The clips given to PlayOneShot, in order (the stand-in's record).</summary>
        public IList<AudioClip> playedOneShots => _oneShots.AsReadOnly();

        internal override void OnDisableMessage() { Stop(); }

        static void Advance()
        {
            foreach (var s in s_Playing.ToArray())
            {
                if (s == null || !s.isPlaying)
                {
                    s_Playing.Remove(s);
                    continue;
                }
                s.time += Time.unscaledDeltaTime;
                float length = s.clip != null ? s.clip.length : 0f;
                if (s.time < length) continue;
                if (s.loop && length > 0f) s.time %= length;
                else
                {
                    s.Stop();
                    s_Playing.Remove(s);
                }
            }
        }
    }

    public sealed partial class AudioListener : Behaviour { }
}
