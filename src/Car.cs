using UnityEngine;

/// <summary>
/// A racing car, the player's or a rival's: it speeds up along the track while the race runs,
/// with its boosts, injury and shield counting down, and counts its laps and race time.
/// </summary>
public class Car : TrackFollower
{
    /// <summary>Half the road's width: offsetX stays within it.</summary>
    public const float halfRoad = 4f;

    /// <summary>km/h; the car covers speed / 3.6 units a second.</summary>
    public float speed;
    public float speed_max = 150f;
    /// <summary>km/h gained a second.</summary>
    public float a = 20f;
    public float sensitivity = 3f;

    public float nos1Time;
    public float nos2Time;
    public float highSpeedTime;
    public float injureTime;
    public float superTime;
    public float carshTime;

    public int rank;
    public int roundCount;
    public float time;

    void Start()
    {
        // Each car starts its lap from its grid spot at the first node, heading for the second.
        position = transform.position;
        position.y = 0;
        setCurrentPoint(1);
        lastDis = Vector3.Distance(position, GameManager.waypoints[1]);
    }

    void Update()
    {
        if (!GameManager.gameBegin || GameManager.isPaused)
        {
            return;
        }
        float dt = Time.deltaTime;
        float top = speed_max;
        if (nos1Time > 0) top *= 1.3f;
        if (nos2Time > 0) top *= 1.5f;
        if (highSpeedTime > 0) top *= 1.4f;
        if (injureTime > 0) top *= 0.5f;
        speed = Mathf.Min(speed + a * dt, top);

        nos1Time = Mathf.Max(nos1Time - dt, 0);
        nos2Time = Mathf.Max(nos2Time - dt, 0);
        highSpeedTime = Mathf.Max(highSpeedTime - dt, 0);
        injureTime = Mathf.Max(injureTime - dt, 0);
        if (superTime > 0)
        {
            superTime = Mathf.Max(superTime - dt, 0);
            Transform shield = superTime == 0 ? transform.Find("defend") : null;
            if (shield != null)
            {
                shield.gameObject.SetActive(false);
            }
        }

        if (roundCount < GameManager.rounds)
        {
            time += dt;
        }
        roundCount += move(speed / 3.6f * dt);
    }

    public void closeSound()
    {
        GetComponent<Sound>().Stop();
    }
}
