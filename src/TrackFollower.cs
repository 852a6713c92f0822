using UnityEngine;

/// <summary>
/// Follows GameManager.waypoints, a closed loop: shared by Car and Missile. position is the point
/// on the line, offsetX the side offset, currentWaypoint the node headed for and lastDis what is
/// left to it; distance is all that has been covered.
/// </summary>
public class TrackFollower : MonoBehaviour
{
    public int currentWaypoint;
    public Vector3 position;
    public float lastDis;
    public float offsetX;
    public float distance;

    public void setCurrentPoint(int point)
    {
        currentWaypoint = point;
    }

    /// <summary>Moves step units along the track and returns how many times it reached the first node.</summary>
    protected int move(float step)
    {
        Vector3[] nodes = GameManager.waypoints;
        int laps = 0;
        distance += step;
        while (step >= lastDis)
        {
            step -= lastDis;
            position = nodes[currentWaypoint];
            if (currentWaypoint == 0)
            {
                laps++;
            }
            currentWaypoint = (currentWaypoint + 1) % nodes.Length;
            lastDis = GameManager.distances[currentWaypoint];
        }
        lastDis -= step;
        Vector3 ahead = (nodes[currentWaypoint] - position).normalized;
        position = position + ahead * step;
        transform.position = position + new Vector3(ahead.z, 0, -ahead.x) * offsetX;
        return laps;
    }
}
