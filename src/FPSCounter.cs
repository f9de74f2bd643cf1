/*
 * Counts frames in Update and every 0.2 seconds of real time publishes the count, scaled to frames
 * per second, in the static currentFps.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public static int currentFps = 31;

	private const float fpsMeasurePeriod = 0.2f;

	private static float fpsNextPeriod;

	public static int fpsAccumulator;

	void Start()
	{
		fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
	}

	void Update()
	{
		//Measure average framerate
		fpsAccumulator++;
		if (Time.realtimeSinceStartup > fpsNextPeriod)
		{
			// Example: 12 frames in one window gives 12 / 0.2 = 60.
			currentFps = (int)(fpsAccumulator / fpsMeasurePeriod);
			fpsAccumulator = 0;
			fpsNextPeriod += fpsMeasurePeriod;
		}
	}
}
