/*
 * Apples shop window. It shows the localized price of a store product, buys it through
 * PurchasesMain, and grants 25 apples in PlayerPrefs for a watched rewarded video. LoadingTimer
 * holds the video state: positive while a video is pending, -1 after a failure, -1000 after a
 * reward or close, and 0 when idle. Show and Hide set the Animator's "End" flag, and the actions
 * are reported to AppMetrica under "ApplesShop".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ContentShop;
using Customization;
using PrizeSpin;
using ResourcesLoader;
using ADS;

namespace MiniWindows
{
	public class ApplesShop : MonoBehaviour
	{
		//static
		public static ApplesShop Instance { get; set; }

		//links
		public Animator Anim;
		public Text CostText;
		public GameObject VideoIcon;
		public GameObject LoadingIcon;

		//props
		public string ContentID = "apples_1000";

		//data
		private float LoadingTimer = 0;

		void Awake()
		{
			//static
			Instance = this;
		}

		void Start()
		{
			LoadContent();

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Open", "Start");
			AppMetrica.Instance.ReportEvent("ApplesShop", Events);
		}

		void Update()
		{
			// Any negative value goes back to idle on the next frame; only values above -1000,
			// such as the failure's -1, also show the error text.
			if (LoadingTimer < 0f)
			{
				if (LoadingTimer > -1000f)
				{
					StartSceneUIMain.Instance.MessageText.text = "VIDEO IS NOT AVAILABLE. TRY AGAIN LATER";
					StartSceneUIMain.Instance.MessageText.color = Color.red;
				}

				LoadingTimer = 0f;

				if (!VideoIcon.activeSelf)
				{
					VideoIcon.SetActive(true);
				}

				if (LoadingIcon.activeSelf)
				{
					LoadingIcon.SetActive(false);
				}
			}
			else if (LoadingTimer > 0f)
			{
				//hack for unity ad error
				if (LoadingTimer < 1)
				{
					// Below 1 the timer drops by 1 per frame and goes negative at once. A pending
					// video that gets no response within about 10 seconds therefore ends with the
					// error text. Example: 0.5 becomes -0.5.
					LoadingTimer -= 1;
				}
				else
				{
					LoadingTimer -= Time.deltaTime;
				}

				if (VideoIcon.activeSelf)
				{
					VideoIcon.SetActive(false);
				}

				if (!LoadingIcon.activeSelf)
				{
					LoadingIcon.SetActive(true);
				}
			}
		}

		public void Show()
		{
			Anim.SetBool("End", false);
			LoadContent();

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Open", "Show");
			AppMetrica.Instance.ReportEvent("ApplesShop", Events);
		}

		public void Hide()
		{
			Anim.SetBool("End", true);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Hide", "Hide");
			AppMetrica.Instance.ReportEvent("ApplesShop", Events);
		}

		void LoadContent()
		{
			//defaults
			if (PurchasesMain.m_StoreController == null)
			{
				PurchasesMain.Instance.InitializePurchasing();

				// The price reads "null" until the store controller exists; the next Show calls
				// LoadContent again.
				CostText.text = "null";
			}
			else
			{
				CostText.text = PurchasesMain.m_StoreController.products.WithID(ContentID).metadata.localizedPriceString;
			}
		}

		public void ShowRewardedVideo()
		{
			// Ignores taps while a video is pending.
			if (LoadingTimer > 0f)
			{
				return;
			}

			LoadingTimer = 10f;

			ADSMain.ShowRewarded(RewardedVideoResponse);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("RewardedVideo", "Show");
			AppMetrica.Instance.ReportEvent("ApplesShop", Events);
		}

		public void RewardedVideoResponse(int state)
		{
			if (state == (int)ADSMain.RewardedState.Rewarded)
			{
				LoadingTimer = -1000f;

				// GetInt returns 0 when the key is missing, so the first reward stores 25.
				int apples = PlayerPrefs.GetInt("Apples");
				apples += 25;
				PlayerPrefs.SetInt("Apples", apples);

				// Each refresh is guarded by Unity's object check, since these windows may not
				// exist in the current scene.
				if (StartSceneUIMain.Instance) StartSceneUIMain.Instance.UpdateCounters();
				if (PrizeSpinMain.Instance) PrizeSpinMain.Instance.UpdateCounters();
				if (CustomizationMain.UI) CustomizationMain.UI.UpdateCounters();

				//analytics
				Dictionary<string, object> Events = new Dictionary<string, object>();
				Events.Add("RewardedVideo", "Rewarded");
				AppMetrica.Instance.ReportEvent("ApplesShop", Events);
			}
			else if (state == (int)ADSMain.RewardedState.Closed)
			{
				LoadingTimer = -1000f;

				//analytics
				Dictionary<string, object> Events = new Dictionary<string, object>();
				Events.Add("RewardedVideo", "Closed");
				AppMetrica.Instance.ReportEvent("ApplesShop", Events);
			}
			else
			{
				LoadingTimer = -1f;

				//analytics
				Dictionary<string, object> Events = new Dictionary<string, object>();
				Events.Add("RewardedVideo", "LoadFailed");
                AppMetrica.Instance.ReportEvent("ApplesShop", Events);
			}
		}

		public void BuyProduct()
		{
			//purchases
			PurchasesMain.Instance.BuyProductID(ContentID);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("BuyApples", "Buy");
			AppMetrica.Instance.ReportEvent("ApplesShop", Events);
		}
	}
}
