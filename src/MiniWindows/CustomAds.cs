/*
 * House-ad window. It picks an entry from ADVideoList, shows its sprite loaded through Loader,
 * streams its video URL into a VideoPlayer, and opens its link on click. The CanvasGroup stays
 * invisible until StartTimer runs out. The video image stays transparent until the player is
 * prepared, and Update then keeps it playing. Show loads a new random ad, and Hide and OnDestroy
 * stop playback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections.Generic;
using ResourcesLoader;

namespace MiniWindows
{
	public class CustomAds : MonoBehaviour
	{
		//static
		public static CustomAds Instance { get; set; }

		//links
		public Animator Anim;
		public CanvasGroup CG;
		public Image StaticImage;
		public RawImage VideoImage;
		public VideoPlayer ADVideoPlayer;

		//props
		[System.Serializable]
		public class MiniAd
		{
			public string VideoURL;
			public string StaticImage;
			public string Link;
		}
		private MiniAd CurrentMiniAd;
		public List<MiniAd> ADVideoList = new List<MiniAd>();

		//timers
		//данный таймер убирает возможность преждевременного закрытия объявления
		private float StartTimer = 0.1f;

		void Awake()
		{
			//static
			Instance = this;
		}

		void Start()
		{
			CG.alpha = 0f;
			VideoImage.color = Color.clear;

			LoadVideo();
		}

		void Update()
		{
			if (StartTimer > 0f)
			{
				StartTimer -= Time.deltaTime;
			}
			else
			{
				if (CG.alpha < 1f) CG.alpha = 1f;
			}

			if (ADVideoPlayer.isPrepared)
			{
				// While prepared, any frame that finds the player stopped starts it again.
				if (!ADVideoPlayer.isPlaying) ADVideoPlayer.Play();
				if (VideoImage.color == Color.clear) VideoImage.color = Color.white;
			}
		}

		public void Show()
		{
			Anim.SetBool("End", false);

			LoadVideo();
		}

		public void Hide()
		{
			Anim.SetBool("End", true);

			UnloadVideo();
		}

		public void LoadVideo()
		{
			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("CustomAD", "Open");
			AppMetrica.Instance.ReportEvent("ADS", Events);

			// With an empty list CurrentMiniAd keeps its value, null at first, so ClickVideo then
			// only hides the window.
			if (ADVideoList.Count == 0)
			{
				return;
			}

			if (ADVideoList.Count == 1)
			{
				CurrentMiniAd = ADVideoList[0];
			}
			else
			{
				// The int overload of Random.Range excludes the upper bound, so any index from 0
				// to Count - 1 can be picked.
				CurrentMiniAd = ADVideoList[Random.Range(0, ADVideoList.Count)];
			}

			StaticImage.sprite = Loader.Load("Textures/CustomAD/"+CurrentMiniAd.StaticImage, typeof(Sprite)) as Sprite;
			ADVideoPlayer.url = CurrentMiniAd.VideoURL;
			ADVideoPlayer.Prepare();
		}

		public void UnloadVideo()
		{
			ADVideoPlayer.Stop();
		}

		void OnDestroy()
		{
			UnloadVideo();
		}

		public void ClickVideo()
		{
			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("CustomAD", "Click");
			AppMetrica.Instance.ReportEvent("ADS", Events);

			if (CurrentMiniAd == null)
			{
				Hide();
			}
			else
			{
				Application.OpenURL(CurrentMiniAd.Link);
                Hide();
			}
		}
	}
}
