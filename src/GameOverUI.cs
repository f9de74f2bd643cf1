/*
 * Game-over panel, shown and hidden through its CanvasGroup, that offers one rewarded video to
 * continue. Open sets the ad button from the ad state. ShowVideoForContinue plays the video with
 * RewardedVideo as the callback, and a reward grants one health through TopUIMain and closes the
 * panel. A nonnegative LoadAdTimer keeps the button dimmed; once it is negative, Update enables
 * the button whenever a video is loaded, until the ad has been used. The actions are reported to
 * AppMetrica under "InGame".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ADS;

public class GameOverUI : MonoBehaviour
{
	//static
	public static GameOverUI Instance { get; set; }

	//links
	public CanvasGroup CG;
	public GameObject ButtonsBlock;
	public CanvasGroup ADSButton;
	public GameObject Loading;

	//props
	private bool AdsUsed = false;
	/// <summary>
	/// Cleared in every LateUpdate, so ShowVideoForContinue acts at most once per frame.
	/// </summary>
	private bool ClickFrame = false;

	//data
	private float LoadAdTimer = 0;

	void Start()
	{
		//static
		Instance = this;

		//ADS
		ADSMain.RequestRewardedVideo();
		ADSMain.RequestInterstitial();
	}

	void LateUpdate () 
	{
		ClickFrame = false;
	}

	void Update()
	{
		//load ads button
		if (!AdsUsed)
		{
			// The timer starts at 0, so the first frame dims the button and pushes the timer below
			// zero. After that the button turns on as soon as a video is loaded.
			if (LoadAdTimer < 0f)
			{
				if (!ADSButton.interactable && ADSMain.RewardedVideoLoaded)
				{
					ADSButton.alpha = 1f;
					ADSButton.interactable = true;
				}
			}
			else
			{
				if (ADSButton.interactable)
				{
					ADSButton.alpha = 0.5f;
					ADSButton.interactable = false;
				}

				LoadAdTimer -= Time.deltaTime;
			}
		}
	}

	public void Open()
	{
		//toggle cg
		CG.alpha = 1f;
		CG.interactable = true;
		CG.blocksRaycasts = true;

		//toggle buttons
		ButtonsBlock.SetActive(true);

		//ADS
		if (ADSMain.rewardBasedVideo == null)
		{
			ADSButton.alpha = 0.5f;
			ADSButton.interactable = false;

			return;
		}
		else
		{
			if (AdsUsed)
			{
				ADSButton.alpha = 0.5f;
				ADSButton.interactable = false;

				Loading.SetActive(false);
			}
			else
			{
				if (ADSMain.RewardedVideoLoaded)
				{
					ADSButton.alpha = 1f;
					ADSButton.interactable = true;
				}
				else
				{
					ADSButton.alpha = 0.5f;
					ADSButton.interactable = false;
				}

				Loading.SetActive(false);
			}
		}

		//audio
		Audio.AudioMain.Instance.PlaySound("Bang1", true);

		//analytics
		Dictionary<string, object> Events = new Dictionary<string, object>();
		Events.Add("GameScreen", "GameOver");
		AppMetrica.Instance.ReportEvent("InGame", Events);
	}

	public void Close()
	{
		ADSButton.alpha = 0.5f;
		ADSButton.interactable = false;

		CG.alpha = 0f;
		CG.interactable = false;
		CG.blocksRaycasts = false;
	}

	public void ShowVideoForContinue()
	{
		if (ClickFrame)
		{
			return;
		}
		ClickFrame = true;

		if (ADSMain.rewardBasedVideo == null)
		{
			return;
		}

		ADSButton.alpha = 0.5f;
		ADSButton.interactable = false;
		Loading.SetActive(true);

		// Keeps the button dimmed for up to 10 seconds, or until RewardedVideo resets the timer.
		LoadAdTimer = 10f;
		ADSMain.ShowRewarded(RewardedVideo);

		//analytics
		Dictionary<string, object> Events = new Dictionary<string, object>();
		Events.Add("GameScreen", "VideoRequest");
		AppMetrica.Instance.ReportEvent("InGame", Events);
	}

	public void RewardedVideo(int state)
	{
		// With the timer back at 0, Update dims the button for one frame and then re-enables it if
		// the ad was not used and a video is loaded.
		LoadAdTimer = 0f;

		Loading.SetActive(false);

		if (state == (int)ADSMain.RewardedState.Rewarded)
		{
			AdsUsed = true;
			TopUIMain.Instance.UpdateHealth(1);

			Close();

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("GameScreen", "VideoRewarded");
			AppMetrica.Instance.ReportEvent("InGame", Events);
		}
		else if (state == (int)ADSMain.RewardedState.Closed)
		{
			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("GameScreen", "VideoClosed");
			AppMetrica.Instance.ReportEvent("InGame", Events);
		}
		else if (state == (int)ADSMain.RewardedState.Failed)
		{
			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("GameScreen", "VideoFailed");
			AppMetrica.Instance.ReportEvent("InGame", Events);
		}
	}
}
