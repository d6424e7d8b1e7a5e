using UnityEngine;

/// <summary>
/// Turns this object around its z axis while enabled, e.g. the rays behind the spin wheel button
/// while a spin is waiting. Disabling it stops the turn where it is.
/// </summary>
public class RotatingBackground : MonoBehaviour
{
    /// <summary>
    /// Degrees per second; negative turns clockwise.
    /// </summary>
    public float speed = -45f;

    void Update()
    {
        transform.Rotate(0f, 0f, speed * Time.deltaTime);
    }
}
