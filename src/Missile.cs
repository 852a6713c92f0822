using UnityEngine;

/// <summary>
/// Runs along the track ahead of the car that shot it, faster than any car, and hits the first
/// car ahead of the shooter that it reaches: that car is injured unless its shield runs. Then the
/// missile is gone.
/// </summary>
public class Missile : TrackFollower
{
    public GameObject user;
    /// <summary>km/h.</summary>
    public float speed = 400f;
    /// <summary>How long a hit car stays injured, in seconds.</summary>
    public float injure = 3f;

    void Update()
    {
        if (GameManager.isPaused)
        {
            return;
        }
        move(speed / 3.6f * Time.deltaTime);
        float userDistance = user.GetComponent<Car>().distance;
        foreach (Car car in GameManager.cars)
        {
            if (car.distance > userDistance && car.distance <= distance)
            {
                if (car.superTime <= 0)
                {
                    car.injureTime = injure;
                }
                enabled = false;
                Destroy(gameObject);
                return;
            }
        }
    }
}
