using UnityEngine;

namespace HelperScripts
{
	/// <summary>
	/// Jitters its own transform by a small random offset around its resting local position, the one
	/// it woke with; each Shake() call is one frame of jitter.
	/// </summary>
	public class ObjectShake : MonoBehaviour
	{
		public float Amount = 0.3f;

		private Vector3 RestPosition;

		void Awake()
		{
			RestPosition = transform.localPosition;
		}

		public void Shake()
		{
			Vector3 offset = Random.insideUnitSphere * Amount;
			offset.z = 0f;
			transform.localPosition = RestPosition + offset;
		}
	}
}
