// Stand-in for UnityEngine.AudioClip and AudioSource (Unity cannot be had here): no sound output; a
// source keeps its settings and plays its clip for the clip's length of game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_Length;

        AudioClip() { }

        public float length { get { return m_Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        // Stand-in only: raised on each Play (the host prints the sound, tests record it).
        public static event System.Action<AudioSource> Played;

        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Start;
        float m_Volume = 1;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Clip seconds played since Play, at the pitch's speed.
        float Elapsed { get { return (Time.time - m_Start) * Mathf.Abs(pitch); } }

        // A clip that does not loop ends after its length; a disabled source or inactive object is silent.
        public bool isPlaying { get { return m_Playing && clip && isActiveAndEnabled && (loop || Elapsed < clip.length); } }

        // Unity does not play a disabled source.
        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_Playing = true;
            m_Start = Time.time;
            Played?.Invoke(this);
        }

        public void Stop() { m_Playing = false; }
    }
}
