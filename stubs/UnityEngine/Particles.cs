// Plain stand-in of the Unity engine's ParticleSystem: keeps its settings and whether it plays
// (Play/Stop, also on the child systems); no particles are simulated or drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;
        public Color startColor = Color.white;
        public float emissionRate = 10f;

        public bool isPlaying { get { return playing; } }

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.playing = true;
        }

        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.playing = false;
        }

        /// <summary>Removes the particles; there are none here, so it changes nothing.</summary>
        public void Clear(bool withChildren)
        {
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
