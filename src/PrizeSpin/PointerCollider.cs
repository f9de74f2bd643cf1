/*
 * Plays the Click2 sound whenever a trigger collider on an object named PointerCollider enters
 * this one.
 */
using Audio;
using UnityEngine;

namespace PrizeSpin
{
    public class PointerCollider : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if(other.gameObject.name == "PointerCollider")
            {
                AudioMain.Instance.PlaySound("Click2", true);
            }
        }
    }
}
