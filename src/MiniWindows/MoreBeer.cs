/*
 * Small menu window leading to the prize spin and the challenges. OpenWindow builds it from the
 * "UI/MoreBeer" resource under a given parent while no Instance exists; otherwise it plays the
 * show animation. Awake registers the new object as Instance. The buttons forward to
 * StartSceneUIMain or ChallengesMain, report to AppMetrica under "MoreBeer", and hide the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ResourcesLoader;
using Challenges;

namespace MiniWindows
{
	public class MoreBeer : MonoBehaviour
	{
		//static
		public static MoreBeer Instance { get; set; }

		//links
		public Animator Anim;

		void Awake()
		{
			//static
			Instance = this;

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Open", "Start");
			AppMetrica.Instance.ReportEvent("MoreBeer", Events);
		}

		public void Show()
		{
			Anim.SetBool("End", false);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Open", "Show");
			AppMetrica.Instance.ReportEvent("MoreBeer", Events);
		}

		public void Hide()
		{
			Anim.SetBool("End", true);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Hide", "Hide");
			AppMetrica.Instance.ReportEvent("MoreBeer", Events);
		}

		public static void OpenWindow(Transform parent)
		{
			// Unity's object check treats a destroyed instance as missing, so a new window is
			// built.
			if (!Instance)
			{
				GameObject LoadPrefab = Loader.Load("UI/MoreBeer", typeof(GameObject)) as GameObject;
				GameObject NewWindow = GameObject.Instantiate(LoadPrefab);
				NewWindow.transform.SetParent(parent);
				// SetParent keeps the world transform by default, so the local scale is set back
				// to one.
				NewWindow.transform.localScale = Vector3.one;
				NewWindow.transform.SetAsLastSibling();
				NewWindow.transform.position = new Vector3(1200, 0, 0);
			}
			else
			{
				Instance.Show();
			}
		}

		public void OpenPrizeSpin()
		{
			if (StartSceneUIMain.Instance)
			{
				StartSceneUIMain.Instance.OpenPrizeSpin();
			}

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("PrizeSpin", "Open");
			AppMetrica.Instance.ReportEvent("MoreBeer", Events);

			Hide();
		}

		public void OpenChallenges()
		{
			// Challenges open under the same parent as this window.
			ChallengesMain.OpenWindow(transform.parent);

			//analytics
			Dictionary<string, object> Events = new Dictionary<string, object>();
			Events.Add("Challenges", "Open");
			AppMetrica.Instance.ReportEvent("MoreBeer", Events);

			Hide();
		}
	}
}
