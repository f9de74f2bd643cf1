/*
 * Plays the clip for TranslationEngine's current language through this object's AudioSource; Start
 * clamps volume to 0..1, and GetAudioClip returns the first item whose language string equals the
 * engine's language exactly.
 */
using UnityEngine;
using Translation;

public class AudioTranslation : MonoBehaviour, ITranslatable
{
	public Translatable[] items;
	public float volume = 1.0f;
	
	void Start ()
	{
		if ( volume < 0f ) volume = 0f;
		if ( volume > 1f ) volume = 1f;
	}
	
	[System.Serializable]
	public class Translatable
	{
		public AudioClip translatable;
		public string language = "en-US";
	}
	
	public AudioClip GetAudioClip()
	{
		string selectedLanguage = TranslationEngine.Instance.Language;
		foreach ( Translatable item in items )
		{
			if ( item.language.Equals( selectedLanguage ) )
			{
				return item.translatable;
			}
		}
		// With no match the result is null, and Play then stays silent.
		return null;
	}
	
	public void Play()
	{
		AudioClip clip = GetAudioClip();
		if ( clip != null )
		{
			GetComponent<AudioSource>().PlayOneShot(clip, volume);
		}
	}
    
	public void Translate() { }
}
