/*
 * Runs TranslationEngine's NGUI auto-translation on this object at Start and on each Reload call,
 * using the recursive and includeInactive flags.
 */
using UnityEngine;
using Translation;

public class NguiAutoTranslation : MonoBehaviour
{
	public bool recursive = true;
	public bool includeInactive = true;

	void Start ()
	{
		TranslationEngine.Instance.AutoTranslateNgui(gameObject, recursive, includeInactive);
	}

	public void Reload()
	{
		TranslationEngine.Instance.AutoTranslateNgui(gameObject, recursive, includeInactive);
	}
}
