using UnityEngine;

/// <summary>
/// The points of one path's track, starting grid or coins, in order.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public Vector3[] nodes;
}
