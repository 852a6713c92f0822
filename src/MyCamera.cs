using UnityEngine;

/// <summary>
/// Follows the car that AdjustCamera names, distance behind it, easing its height at
/// heightDamping a second and its field of view towards targetVeiw.
/// </summary>
public class MyCamera : MonoBehaviour
{
    public float distance = 6.0f;
    public float height = 2.0f;
    public float heightDamping = 10.0f;
    public float targetVeiw = 80f;
    /// <summary>How fast the field of view eases, a second.</summary>
    public float viewDamping = 2f;

    private Car target;

    public void AdjustCamera(GameObject car)
    {
        target = car.GetComponent<Car>();
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 ahead = (GameManager.waypoints[target.currentWaypoint] - target.position).normalized;
        Vector3 pos = target.transform.position - ahead * distance;
        pos.y = Mathf.Lerp(transform.position.y, target.transform.position.y + height, heightDamping * Time.deltaTime);
        transform.position = pos;
        Camera cam = GetComponent<Camera>();
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetVeiw, viewDamping * Time.deltaTime);
    }
}
