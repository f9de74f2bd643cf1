using UnityEngine;

/// <summary>
/// Only holds values. PongScript keeps its own fireStrength that the path preview uses.
/// </summary>
public class PlayerFire : MonoBehaviour
{
    // Fire strength and fire colors:
    public float fireStrength = 500f;
    public Color nextColor = Color.red;
}
