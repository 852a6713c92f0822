using UnityEngine;

/// <summary>
/// The player's driver: steers with GameUI.inputValue within the road and picks up the coins
/// that the car passes.
/// </summary>
public class RoleCtrl : MonoBehaviour
{
    /// <summary>How near a coin must be to be picked up.</summary>
    public float reach = 2f;

    private Car car;

    void Start()
    {
        // Car is added after this script, so it is looked up here rather than in Awake.
        car = GetComponent<Car>();
    }

    void Update()
    {
        if (!GameManager.gameBegin || GameManager.isPaused)
        {
            return;
        }
        car.offsetX = Mathf.Clamp(car.offsetX + GameUI.inputValue * car.sensitivity * Time.deltaTime, -Car.halfRoad, Car.halfRoad);
        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("coin"))
        {
            if (Vector3.Distance(coin.transform.position, transform.position) < reach)
            {
                GameManager.eatCoinNum++;
                DestroyImmediate(coin);
            }
        }
    }
}
