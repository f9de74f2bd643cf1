/*
 * Moves the main camera and sets its orthographic size. After a start delay it eases from a start
 * framing to a normal framing, and follows the first launched pong upward once that pong rises
 * above y 30. It also adds a random rotation shake that fades out, started through ShakeCamera.
 * Start caches the transform of Camera.main, but the shake rotates this component's own transform.
 * Each frame after the delay it reads PongScript.Instance.LaunchedPongs, so that object must exist
 * by then.
 */
using UnityEngine;

namespace GameCamera
{
	public class GameCameraScript : MonoBehaviour
	{
		//static
		public static GameCameraScript Instance { get; set; }

		//links 
		private Transform ThisTrans;

		//props
		public bool debugMode = false;
		public float shakeAmount;
		public float shakeDuration;
		private float shakePercentage;
		private float startAmount;
		private float startDuration;
		private bool ShakeRunning = false;
		public bool smooth = false;

		//temp
		private Vector3 TempVector;
		public Vector3 CameraFollowOffset;

		//data
		public Vector3 StartPos = new Vector3(0, -33.58f, -10);
		public float StartSize = 23f;
		public Vector3 NormalPos = new Vector3(0, 4.55f, -10);
		public float NormalSize = 55f;
		public float TimeDelay = 1.5f;
		public float Speed = 10f;
		public float smoothAmount = 5f;

		void Awake()
		{
			//static
			Instance = this;
		}

		void Start()
		{
			//link
			ThisTrans = Camera.main.transform;

			//
			ThisTrans.position = StartPos;
			Camera.main.orthographicSize = StartSize;
		}

		void Update()
		{
			if (TimeDelay > 0)
			{
				TimeDelay -= Time.deltaTime;
			}
			// The delay is checked again after the decrement, so the camera already moves on the
			// frame the delay runs out.
			if (TimeDelay > 0)
			{
				return;
			}

			if (PongScript.Instance.LaunchedPongs.Count > 0)
			{
				if (PongScript.Instance.LaunchedPongs[0].ThisTrans.position.y > 30)
				{
					TempVector = PongScript.Instance.LaunchedPongs[0].ThisTrans.position + CameraFollowOffset;
					// Only the pong's y plus the offset is kept; x and z stay at the camera's
					// current values.
					TempVector.Set(ThisTrans.position.x, TempVector.y, ThisTrans.position.z);
					// The follow lerp has no Speed factor, so it trails more slowly than the
					// return to NormalPos.
					ThisTrans.position = Vector3.Lerp(ThisTrans.position, TempVector, Time.deltaTime);
				}
				else
				{
					ThisTrans.position = Vector3.Lerp(ThisTrans.position, NormalPos, Time.deltaTime * Speed);
					Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, NormalSize, Time.deltaTime * Speed);
				}
			}
			else
			{
				ThisTrans.position = Vector3.Lerp(ThisTrans.position, NormalPos, Time.deltaTime * Speed);
				Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, NormalSize, Time.deltaTime * Speed);
			}

			if (ShakeRunning)
			{
				if (shakeDuration > 0.01f)
				{
					Vector3 getRandomSphere = Random.insideUnitSphere * shakeAmount;
					getRandomSphere.z = 0;

					// The shake amount shrinks with the remaining duration. Example: amount 1 and
					// duration 0.5, with 0.25 left, gives 0.5.
					shakePercentage = shakeDuration / startDuration; // used to set the amount per frame (important for smoothing)
					shakeAmount = startAmount * shakePercentage;  // amount per frame
					// Lerp toward 0 only shrinks the duration by a fraction each frame, so the
					// 0.01 threshold above is what ends the shake.
					shakeDuration = Mathf.Lerp(shakeDuration, 0, Time.deltaTime);   // Total time

					if (smooth)
					{
						transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(getRandomSphere), Time.deltaTime * smoothAmount);
					}
					else
					{
						transform.localRotation = Quaternion.Euler(getRandomSphere);
					}
				}
				else
				{
					transform.localRotation = Quaternion.identity;
					ShakeRunning = false;

					shakeAmount = 0.0f;
					startAmount = 0.0f;
					shakeDuration = 0.0f;
					startDuration = 0.0f;
				}
			}
		}

		public void ShakeCamera()
		{
			// A duration of 0.011 is just above the 0.01 cutoff, so the default shake lasts only a
			// handful of frames at 60 fps.
			ShakeCamera(1f, 0.011f);
		}

		public void ShakeCamera(float amount, float duration)
		{
			// The values are reset before they are assigned, so a new shake replaces a running one
			// rather than adding to it.
			shakeAmount = 0;
			startAmount = 0;
			shakeDuration = 0;
			startDuration = 0.0f;

			shakeAmount += amount;      //+ Displacement of the shake
			startAmount = shakeAmount;  //Starting scale of the shake
			shakeDuration += duration;  //+length of the shake
			startDuration = shakeDuration;

			ShakeRunning = true;
		}
	}
}
