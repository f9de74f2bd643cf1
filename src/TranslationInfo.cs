/*
 * Per-object settings holding a translation key and an ignore flag.
 */
using UnityEngine;

public class TranslationInfo : MonoBehaviour
{
	public string key = string.Empty;
	public bool ignore;
}
