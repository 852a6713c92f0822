// Stand-in for the Unity built-in components and assets that the game's scripts use. Sound,
// textures, meshes and cameras keep their state only: nothing is played or drawn. An Animation
// plays its clip's time and sends its events. Not Unity's code.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>Plays its clip from its Start when playAutomatically; each event is sent to the object as play passes its time.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public bool isPlaying;
        float playTime;

        public void Play()
        {
            isPlaying = true;
            playTime = 0;
        }

        void Start()
        {
            if (playAutomatically) Play();
        }

        void Update()
        {
            if (!isPlaying) return;
            float before = playTime;
            playTime += Time.deltaTime;
            isPlaying = playTime < clip.length;
            foreach (AnimationEvent e in clip.events)
                if (e.time > before && e.time <= playTime) SendMessage(e.functionName, e.stringParameter);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture2D : Object { }

    public class MeshRenderer : Behaviour { }

    public class LensFlare : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }
}
