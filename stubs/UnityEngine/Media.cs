// Stand-in for the Unity engine's audio, particles and physics components (UnityEngine): they hold
// the state the scripts set (clip, loop, pitch, mute, playing); nothing is heard or drawn.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 0.5f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1;
        bool playing;
        float startTime;

        // A clip that does not loop ends after its length.
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time < startTime + clip.length); } }
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        bool looping, playsOnAwake = true;
        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule { system = this }; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }

        // A struct that writes through to its system, as in Unity.
        public struct MainModule
        {
            internal ParticleSystem system;
            public bool loop { get { return system.looping; } set { system.looping = value; } }
            public bool playOnAwake { get { return system.playsOnAwake; } set { system.playsOnAwake = value; } }
        }
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
}
