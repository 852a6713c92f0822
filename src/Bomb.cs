using UnityEngine;

/// <summary>
/// A dropped bomb; it holds the car that dropped it.
/// </summary>
public class Bomb : MonoBehaviour
{
    public GameObject user;
}
