// Stand-in for UnityEngine.Animator and ParticleSystem (Unity cannot be had here): no animation or
// particles are drawn; they keep their state over game time.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] string m_State;

        // Stand-in only: the state last asked for (a disabled animator records it too, as Unity queues it).
        public string currentState { get { return m_State; } }

        public void Play(string stateName) { m_State = stateName; }
    }

    public sealed class ParticleSystem : Component
    {
        // Playing since (from creation, for playOnAwake); NaN once stopped.
        [System.NonSerialized] float m_Start = Time.time;
        [System.NonSerialized] bool m_Told;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public float emissionRate { get; set; } = 10;
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5;
        public float startSpeed { get; set; } = 5;

        float Elapsed { get { return Time.time - m_Start; } }

        // From Play until Stop; one that does not loop ends when its last particles die.
        public bool isPlaying { get { return !float.IsNaN(m_Start) && (m_Told || playOnAwake) && (loop || Elapsed < duration + startLifetime); } }

        public bool isStopped { get { return !isPlaying; } }

        // A playing system goes on; a stopped or finished one starts over.
        public void Play()
        {
            if (!isPlaying) m_Start = Time.time;
            m_Told = true;
        }

        public void Stop()
        {
            m_Start = float.NaN;
            m_Told = true;
        }
    }
}
