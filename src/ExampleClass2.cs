/*
 * Plays the AudioTranslation clip on the "AudioContainer" object at start, and draws a button that
 * moves to the next language and replays the clip.
 */
using UnityEngine;
using Translation;

public class ExampleClass2 : MonoBehaviour
{
	void Start ()
	{
		Play();
	}
	
	void OnGUI()
	{
		if ( TranslationEngine.Instance.Trans == null ) return;
		
		if ( GUI.Button( new Rect(10,10,80,30), TranslationEngine.Instance.Trans["change"] ) )
		{
			TranslationEngine.Instance.SelectNextLanguage();
            Play();
		}
	}

	void Play()
	{
		AudioTranslation audio = GameObject.Find("AudioContainer").GetComponent<AudioTranslation>();
		audio.Play();
	}
}
