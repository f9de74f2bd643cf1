/*
 * Once CameraFocus is called, eases this transform and the main camera's orthographic size toward
 * StartPos and TargetSize. When the size is within 0.001 of the target, it stops and calls
 * StartSceneUIMain.Instance.PlayGame once.
 */
using UnityEngine;
using MainCamera;

namespace MainCamera
{
	public class MainCameraScript : MonoBehaviour
	{
		//links
		private Transform ThisTrans;

		//props
		private bool Focus = false;

		//data
		public float TargetSize = 23f;
		public Vector3 StartPos = new Vector3(0, -33.58f, -10);
		public float Speed = 10f;

		void Start()
		{
			ThisTrans = transform;
		}

		void Update()
		{
			if (Focus)
			{
				ThisTrans.position = Vector3.Lerp(ThisTrans.position, StartPos, Time.deltaTime * Speed);
				Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, TargetSize, Time.deltaTime * Speed);

				// Only the size is tested, not the position.
				if (Mathf.Abs(Camera.main.orthographicSize - TargetSize) <= 0.001f)
				{
					Focus = false;
					StartSceneUIMain.Instance.PlayGame();
				}
			}
		}

		public void CameraFocus()
		{
			Focus = true;
		}
	}
}
