/*
 * Holds the speed and return buttons of the game scene. They are hidden at start and shown by a
 * callback added to PongScript's launch delegate list. The speed methods set Time.timeScale, and
 * ReturnAll calls ReturnPong on each waiting and launched pong.
 */
using UnityEngine;

public class LeftSideUIMain : MonoBehaviour
{
	//static
	public static LeftSideUIMain Instance { get; set; }

	//links
	public GameObject SpeedButton;
	public GameObject ReturnButton;

	void Awake()
	{
		//static
		Instance = this;
	}

	void Start()
	{
		SpeedButton.SetActive(false);
		ReturnButton.SetActive(false);

		//shown once a volley is launched
		PongScript.Instance.LaunchDelegatesList.Add(ShowButtons);
	}

	void ShowButtons()
	{
		SpeedButton.SetActive(true);
		ReturnButton.SetActive(true);
	}

	public void SpeedIncrese()
	{
		// Time.deltaTime is scaled too, so timers based on deltaTime run five times faster, while
		// FPSCounter runs on real time.
		Time.timeScale = 5f;
	}

	public void SpeedNormal()
	{
		Time.timeScale = 1f;
	}

	public void ReturnAll ()
	{
		//waiting
		for (int i = 0; i < PongScript.Instance.WaitForReturnPongs.Count; i++) 
		{
			PongScript.Instance.WaitForReturnPongs [i].ReturnPong ();
		}

		//launched
		for (int i = 0; i < PongScript.Instance.LaunchedPongs.Count; i++) 
		{
			// Launched pongs get a trigger collider before they are returned; waiting ones do not.
			PongScript.Instance.LaunchedPongs [i].Collider.isTrigger = true;
			PongScript.Instance.LaunchedPongs [i].ReturnPong ();
		}
	}
}
