/*
 * Turns the saved "FullScore" in PlayerPrefs into a level number, or 0 when no score is saved.
 */
using UnityEngine;

namespace HelperScripts
{
	public class GetCurrentLevel
	{
		public static int Get()
		{
			if (PlayerPrefs.HasKey("FullScore"))
			{
				int FullScore = PlayerPrefs.GetInt("FullScore");
				int CurrentLevel = 0;

				int NextLevelScore = 0;
				int CurrentLevelScore = 0;

				if (FullScore < 50) // 0
				{
					CurrentLevel = 0;
					NextLevelScore = 50;
					CurrentLevelScore = 0;
				}
				else if (FullScore < 100) // 1
				{
					CurrentLevel = 1;
					NextLevelScore = 100;
					CurrentLevelScore = 50;
				}
				else if (FullScore < 200) // 2
				{
					CurrentLevel = 2;
					NextLevelScore = 200;
					CurrentLevelScore = 100;
				}
				else if (FullScore < 450) // 3
				{
					CurrentLevel = 3;
					NextLevelScore = 450;
					CurrentLevelScore = 200;
				}
				else
				{
					// From 450 up, the loop finds the smallest n with score < 50·n·n, starting
					// from n = 4 (800). Example: 500 gives level 4 and 800 gives 5. Only
					// CurrentLevel is returned.
					bool go = true;
					while (go)
					{
						CurrentLevel++;
						NextLevelScore = CurrentLevel * 50 * CurrentLevel;
						CurrentLevelScore = (CurrentLevel - 1) * 50 * (CurrentLevel - 1);

						if (FullScore < NextLevelScore)
						{
							go = false;
							break;
						}
					}
				}

				return CurrentLevel;
			}

			return 0;
		}
	}
}
