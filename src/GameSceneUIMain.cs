/*
 * Main UI of the game scene. It fades in the UI canvases after a short delay, syncs the sound and
 * music toggles with Audio.AudioMain, and shows floating text messages at world positions. While
 * MessageDelay runs, Message queues a request instead of showing it, and Update shows one queued
 * message each time the delay expires. Message objects are pooled: MessageScript returns finished
 * ones to DisableMessages, and those are reused before new ones are made from the prefab. Color
 * names are looked up in a static dictionary filled from MessageColors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameSceneUIMain : MonoBehaviour
{
	//static
	public static GameSceneUIMain Instance { get; set; }
	/// <summary>
	/// Static, so it outlives the scene. It is filled only while empty, so later MessageColors
	/// lists are ignored. A duplicate name in the list makes Add throw.
	/// </summary>
	private static Dictionary<string, Color> ColorsDictionary = new Dictionary<string, Color>();

	//links
	public RectTransform Rect;
	public CanvasGroup UICanvases;
	public GameObject MessagePrefab;
	public Transform MessagesObject;
	public List<GameObject> DisableMessages = new List<GameObject>();
	public Animator SoundToggleAnim;
	public Animator MusicToggleAnim;

	//data
	private float Delay = 0.5f;
	/// <summary>
	/// Starts at 0.75, so messages sent in the first 0.75 seconds are queued.
	/// </summary>
	private float MessageDelay = 0.75f;
	private List<MessageClass> MessagesQueue = new List<MessageClass>();
	public List<MessageColor> MessageColors = new List<MessageColor>();

	void Awake()
	{
		//static
		Instance = this;

		//fade
		UICanvases.alpha = 0f;
	}

	void Start()
	{
		//colors
		if (ColorsDictionary.Count == 0)
		{
			for (int i = 0; i < MessageColors.Count; i++)
			{
				ColorsDictionary.Add(MessageColors[i].name, MessageColors[i].color);
			}
		}

		//audio
		if (Audio.AudioMain.Instance.Data.Sound)
		{
			SoundToggleAnim.SetBool ("On", true);
		}
		else
		{
			SoundToggleAnim.SetBool ("On", false);
		}

		if (Audio.AudioMain.Instance.Data.Music)
		{
			MusicToggleAnim.SetBool ("On", true);
		}
		else
		{
			MusicToggleAnim.SetBool ("On", false);
		}

		//analytics
		Dictionary<string, object> Events = new Dictionary<string, object>();
		Events.Add("GameScreen", "Start");
		AppMetrica.Instance.ReportEvent("InGame", Events);
	}

	void Update()
	{
		//alpha
		if (UICanvases.alpha <= 1f)
		{
			if (Delay > 0f)
			{
				Delay -= Time.deltaTime;
			}
			else
			{
				// After the 0.5 s delay, a rate of 2.5 per second takes alpha from 0 to 1 in 0.4
				// s.
				UICanvases.alpha = Mathf.MoveTowards(UICanvases.alpha, 1f, Time.deltaTime * 2.5f);
			}
		}

		//messages
		if (MessageDelay > 0f)
		{
			MessageDelay -= Time.deltaTime;
		}
		else if (MessagesQueue.Count > 0)
		{
			//show
			Message(MessagesQueue[0].text, MessagesQueue[0].pos, MessagesQueue[0].fontSize, MessagesQueue[0].color);

			//remove
			MessagesQueue.RemoveAt(0);
		}
	}

	public void Message(string text, Vector3 pos, int fontSize, string color)
	{
		if (MessageDelay > 0f)
		{
			var Temp = new MessageClass();
			Temp.text = text;
			Temp.pos = pos;
			Temp.fontSize = fontSize;
			Temp.color = color;

			MessagesQueue.Add(Temp);

			return;
		}

		//disable pull
		GameObject DisableMessage = null;

		//pull
		if (DisableMessages.Count > 0)
		{
			DisableMessage = DisableMessages[0];
			DisableMessages.RemoveAt(0);
		}
		else
		{
			// The pool is empty, so a new message is made from the prefab.
			DisableMessage = GameObject.Instantiate(MessagePrefab, MessagePrefab.transform.position, MessagePrefab.transform.rotation);
		}

		//parent
		MessageScript DisableMessageScript = DisableMessage.GetComponent<MessageScript>();
		DisableMessageScript.ThisTrans.SetParent(MessagesObject);

		//position
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
		Vector2 movePos = new Vector2();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(Rect, screenPoint, Camera.main, out movePos);
		movePos.Set(movePos.x, movePos.y + 100);
		DisableMessageScript.ThisTrans.anchoredPosition = movePos;

		DisableMessageScript.ThisTrans.localScale = Vector3.one;

		//text
		DisableMessageScript.TextElement.text = text;
		DisableMessageScript.TextElement.fontSize = fontSize;

		// An unknown color name leaves the text color unchanged, which for a reused message is the
		// color of its last message.
		if(ColorsDictionary.ContainsKey(color))
		{
			DisableMessageScript.TextElement.color = ColorsDictionary[color];
		}

		//show
		DisableMessage.SetActive(true);

		// Restarts the spacing so the next Message call, or the next queued entry, waits 0.75 s.
		MessageDelay = 0.75f;
	}

	public void SoundToggleClick()
	{
		Audio.AudioMain.Instance.SoundToggle();

		if (Audio.AudioMain.Instance.Data.Sound)
		{
			SoundToggleAnim.SetBool ("On", true);
		}
		else
		{
			SoundToggleAnim.SetBool ("On", false);
		}
	}

	public void MusicToggleClick()
	{
		Audio.AudioMain.Instance.MusicToggle();

		if (Audio.AudioMain.Instance.Data.Music)
		{
			MusicToggleAnim.SetBool ("On", true);
		}
		else
		{
			MusicToggleAnim.SetBool ("On", false);
		}
	}

	[Serializable]
	public class MessageColor
	{
		public string name;
		public Color color;
	}

	public class MessageClass
	{
		public string text;
		public Vector3 pos;
		public int fontSize;
		public string color;
	}
}
