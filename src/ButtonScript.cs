/*
 * Draws an IMGUI button for one language at the object's position, and SetLanguage must run first
 * to set its key and label. Clicking selects that language, and the selected language shows as a
 * starred box instead.
 */
using UnityEngine;
using Translation;

public class ButtonScript : MonoBehaviour
{
	string language;
	string text;
	
	Translator t;
	
	void Awake()
	{
		t = TranslationEngine.Instance.Trans;
	}
	
	public void SetLanguage(string key)
	{
		language = key;
		text = t.Languages.Get(key);
	}
	
	public void OnClick()
	{
		TranslationEngine.Instance.SelectLanguage(language);
	}
	
	public void OnGUI()
	{
		if (t.SelectedLanguage.Equals(language))
		{
			GUI.Box(new Rect(transform.position.x,transform.position.y,100,40), "* " + text);
		}
		else
		{
			if (GUI.Button(new Rect(transform.position.x,transform.position.y,100,40), text))
			{
				OnClick();
			}
		}
	}
}
