// Stand-in for the game engine's audio (UnityEngine): clips and sources that keep time without sound and print each clip that starts.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        // Makes a silent clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays on unscaled time, as sound goes on while the game is paused.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [System.NonSerialized]
        private bool playing;
        private float startedAt;

        public bool isPlaying
        {
            get { return playing && clip != null && isActiveAndEnabled && (loop || Played() < clip.length); }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return 0f;
                }
                return loop && clip.length > 0f ? Played() % clip.length : Played();
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            playing = true;
            startedAt = Time.unscaledTime + System.Math.Max(0f, delay);
            Announce(startedAt);
        }

        public void Stop()
        {
            playing = false;
        }

        private float Played()
        {
            return System.Math.Max(0f, Time.unscaledTime - startedAt) * pitch;
        }

        // Prints the clip once its start time comes, unless it was stopped or restarted before.
        private void Announce(float at)
        {
            if (this == null || !playing || startedAt != at)
            {
                return;
            }
            if (Time.unscaledTime >= at)
            {
                EngineHost.Print("sound: " + name + " " + clip.name);
            }
            else
            {
                EngineHost.Later(() => Announce(at));
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
