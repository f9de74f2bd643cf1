using UnityEngine;

namespace HelpersScript
{
	public class CorroutineHelper
	{
		/// <summary>
		/// Converts a rate into a frame count. At 60 fps, times 5 gives 12 frames (five times a
		/// second), and with InSeconds it gives 300 (once every 5 s). Results below 1 become 2.
		/// </summary>
		public static int Skiper(float times = 1f, bool InSeconds = false)
		{
			int result = 2;

			int frameRate = FPSCounter.currentFps;

			if (!InSeconds)
			{
				result = Mathf.RoundToInt(frameRate / times);// 60 / 5 =  // скипает [times] раз в секунду
			}
			if (InSeconds)
			{
				result = Mathf.RoundToInt(frameRate * times);// 60 * 5 =  // скипает раз в [times] секунд
			}

			if (result < 1)
			{
				result = 2;
			}

			return result;
		}
	}
}
