using UnityEngine;

/// <summary>
/// A rival's driver: now and then it moves to another lane at random, within the road.
/// </summary>
public class CPUCtrl : MonoBehaviour
{
    private Car car;
    private float lane;
    private float nextChange;

    void Start()
    {
        car = GetComponent<Car>();
    }

    void Update()
    {
        if (!GameManager.gameBegin || GameManager.isPaused)
        {
            return;
        }
        nextChange -= Time.deltaTime;
        if (nextChange <= 0)
        {
            nextChange = Random.Range(2f, 5f);
            lane = Random.Range(-Car.halfRoad, Car.halfRoad);
        }
        car.offsetX = Mathf.Lerp(car.offsetX, lane, car.sensitivity * Time.deltaTime);
    }
}
