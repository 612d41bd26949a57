// Stand-in for Unity's engine: Rigidbody, ParticleSystem and AudioSource; no physics runs, nothing is shown or heard.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }

    // what ParticleSystem and AudioSource share here: they play until stopped
    public class PlayingComponent : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : PlayingComponent
    {
    }

    public class AudioSource : PlayingComponent
    {
    }
}
