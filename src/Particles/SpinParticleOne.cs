/*
 * Hides its own GameObject when the public Disable method is called.
 */
using UnityEngine;

namespace Particles
{
    public class SpinParticleOne : MonoBehaviour
    {
        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
