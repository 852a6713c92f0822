using UnityEngine;

/// <summary>
/// A car's looping engine sound, playing only while Global.soundOpen, until Stop.
/// </summary>
public class Sound : MonoBehaviour
{
    private AudioSource engine;
    private bool stopped;

    void Awake()
    {
        engine = gameObject.AddComponent<AudioSource>();
        engine.loop = true;
        engine.playOnAwake = false;
    }

    void Update()
    {
        if (Global.soundOpen && !stopped)
        {
            engine.Play();
        }
        else
        {
            engine.Stop();
        }
    }

    public void Stop()
    {
        stopped = true;
        engine.Stop();
    }
}
