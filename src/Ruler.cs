/*
 * Draws a line in the chosen color between two editable points while the object is selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Ruler : MonoBehaviour
{
    public Vector3 p1 = Vector3.zero;
    public Vector3 p2 = Vector3.one;
    public Color color = Color.red;

    void OnDrawGizmosSelected() {
        Gizmos.color = color;
        Gizmos.DrawLine(p1, p2);
    }
}
