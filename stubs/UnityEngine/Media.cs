// Stand-in for Unity's audio, particles and Animator: they keep their settings and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public void Play()
        {
            m_Playing = true;
        }
    }

    public sealed class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_EnableEmission = true;
        bool m_Playing = true;

        // Length of one cycle of the system, in seconds.
        public float duration { get { return m_Duration; } }

        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

        // Nothing is simulated, so no particle is ever alive.
        public int particleCount { get { return 0; } }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Clear()
        {
        }
    }

    // Unity's older particle component.
    public sealed class ParticleEmitter : Component
    {
        public float minEnergy { get; set; }

        public float maxEnergy { get; set; }

        public void Emit()
        {
        }
    }

    // Keeps the parameters set on it; no state machine runs.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }
    }
}
