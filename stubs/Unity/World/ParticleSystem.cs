// Stand-in for Unity's ParticleSystem: only whether it (and the systems under it) is playing; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Plays from the start, as a system set to play on awake.
        bool playing = true;

        // As in Unity, a system on an object that is not active in the hierarchy is not playing.
        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                p.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                p.playing = false;
            }
        }

        // There are no live particles to remove.
        public void Clear(bool withChildren = true)
        {
        }
    }
}
