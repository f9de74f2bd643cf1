/*
 * Builds a Translator from delimited word files, picks the start language from the machine's UI
 * culture, and rewrites uGUI Text and NGUI UILabel components that carry a TranslationInfo key.
 * Instance finds or creates the component and calls Load when Trans is still null, so words are
 * read on first access. Registered roots are remembered, so SelectLanguage can translate them
 * again before calling Translate on each ITranslatable in the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Translation;

/// <summary>
/// Loads the words named by FormatCsv (or by a FileReference for the running platform), keeps the
/// selected language and translates the texts marked with TranslationInfo.
/// </summary>
public class TranslationEngine : MonoBehaviour
{
	private static TranslationEngine instance;

	/// <summary>
	/// The engine in the scene, or a new one kept across scenes; its words load on first use.
	/// </summary>
	public static TranslationEngine Instance
	{
		get
		{
			// Unity's bool test on an Object is false for a destroyed one too, so a destroyed
			// engine is replaced by a lookup or a new object.
			if (!instance)
			{
				instance = FindObjectOfType<TranslationEngine>();
				if (!instance)
				{
					GameObject go = new GameObject("TranslationEngine");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TranslationEngine>();
				}
			}
			if (instance.Trans == null) instance.Load();
			return instance;
		}
	}

	public Translator Trans;

	public string Language { get { return Trans.SelectedLanguage; } }

	private class AutoTranslation
	{
		public GameObject root;
		public bool recursive;
		public bool includeInactive;
		public bool ngui;
	}
	private readonly List<AutoTranslation> translated = new List<AutoTranslation>();

	private void Load()
	{
		FormatCsv format = GetComponent<FormatCsv>();
		string filename = format ? format.filename : "translation.csv";
		string delimiter = format ? format.delimiter : ";";

		Dict languages = new Dict();
		Dictionary<string, Dict> tables = new Dictionary<string, Dict>();
		// Every file adds to the same languages and tables. A key or language name set again takes
		// the later word but keeps its first position.
		Parse(ReadMain(filename), delimiter, languages, tables);
		if (format && format.additionalFiles != null)
		{
			foreach (string file in format.additionalFiles) Parse(ReadResource(file), delimiter, languages, tables);
		}

		Trans = new Translator(languages, tables);
		Trans.LoadDictionary(StartLanguage(languages));
	}

	private string ReadMain(string filename)
	{
		foreach (FileReference reference in GetComponents<FileReference>())
		{
			// The first FileReference in component order that lists the running platform wins, and
			// its path is read as a local file. Otherwise the named resource is used.
			if (reference.platforms != null && Array.IndexOf(reference.platforms, RunningPlatform()) >= 0)
			{
				return File.ReadAllText(reference.pathOrUrl);
			}
		}
		return ReadResource(filename);
	}

	private static string ReadResource(string file)
	{
		// Resources.Load takes a name without folder or extension, so "Lang/translation.csv"
		// becomes "translation". A missing asset gives empty text, which Parse skips.
		TextAsset asset = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(file));
		return asset ? asset.text : string.Empty;
	}

	/// <summary>
	/// Header: "key" and the language codes; then a row of the languages' names; then a row per key.
	/// </summary>
	private static void Parse(string text, string delimiter, Dict languages, Dictionary<string, Dict> tables)
	{
		List<string[]> rows = new List<string[]>();
		foreach (string line in text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			// Blank lines are dropped before indexing, so rows[1] is always the names row. Fields
			// are neither quoted nor trimmed.
			if (row.Trim().Length > 0) rows.Add(row.Split(new[] { delimiter }, StringSplitOptions.None));
		}
		if (rows.Count < 2) return;

		string[] codes = rows[0];
		for (int c = 1; c < codes.Length; c++)
		{
			if (!tables.ContainsKey(codes[c])) tables.Add(codes[c], new Dict());
			// A code with no cell in the names row still gets a table. It is left out of
			// Languages, though, so StartLanguage and SelectNextLanguage never reach it.
			if (c < rows[1].Length) languages.Set(codes[c], rows[1][c]);
		}
		for (int r = 2; r < rows.Count; r++)
		{
			// Column 0 is the key, and a short row sets only its first columns. With the header
			// key;en;fr and the row hi;Hello, fr has no word for hi, so Dict.Get gives back "hi".
			for (int c = 1; c < codes.Length && c < rows[r].Length; c++) tables[codes[c]].Set(rows[r][0], rows[r][c]);
		}
	}

	/// <summary>
	/// The machine's language when the file has it (exactly, or by its two letters), else the first.
	/// </summary>
	private static string StartLanguage(Dict languages)
	{
		List<string> codes = languages.Keys;
		if (codes.Count == 0) return string.Empty;
		CultureInfo culture = CultureInfo.CurrentUICulture;
		// With a culture of fr-CA and the codes en-US and fr-FR, there is no exact match, so the
		// "fr-" prefix picks fr-FR. A bare code "fr" is never matched by the prefix test.
		if (codes.Contains(culture.Name)) return culture.Name;
		foreach (string code in codes)
		{
			if (code.StartsWith(culture.TwoLetterISOLanguageName + "-")) return code;
		}
		return codes[0];
	}

	private static EPlatform RunningPlatform()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android: return EPlatform.Android;
			case RuntimePlatform.IPhonePlayer: return EPlatform.IOS;
			case RuntimePlatform.WindowsPlayer: return EPlatform.Windows;
			case RuntimePlatform.OSXPlayer: return EPlatform.OSX;
			case RuntimePlatform.LinuxPlayer: return EPlatform.Linux;
			case RuntimePlatform.WebGLPlayer: return EPlatform.WebGL;
			default: return EPlatform.Editor;
		}
	}

	/// <summary>
	/// Loads the language's words, translates again what was auto-translated and tells every
	/// ITranslatable in the scene.
	/// </summary>
	public void SelectLanguage(string code)
	{
		Trans.LoadDictionary(code);
		// Roots destroyed since they were registered are dropped first, so Apply never reaches
		// components on a destroyed object.
		translated.RemoveAll(t => !t.root);
		foreach (AutoTranslation t in translated) Apply(t);
		foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
		{
			ITranslatable translatable = behaviour as ITranslatable;
			if (translatable != null) translatable.Translate();
		}
	}

	public void SelectNextLanguage()
	{
		List<string> codes = Trans.Languages.Keys;
		if (codes.Count == 0) return;
		// This wraps around. With en, fr and de, selecting after fr gives (1+1)%3 = de. An unknown
		// selection has IndexOf -1, so the first code is picked.
		SelectLanguage(codes[(codes.IndexOf(Language) + 1) % codes.Count]);
	}

	public void AutoTranslateUgui(GameObject root, bool recursive, bool includeInactive)
	{
		Register(root, recursive, includeInactive, false);
	}

	public void AutoTranslateNgui(GameObject root, bool recursive, bool includeInactive)
	{
		Register(root, recursive, includeInactive, true);
	}

	private void Register(GameObject root, bool recursive, bool includeInactive, bool ngui)
	{
		// There is one entry per root and kind, so registering the same root again updates its
		// flags. A uGUI and an NGUI entry for the same root can coexist.
		AutoTranslation entry = translated.Find(t => t.root == root && t.ngui == ngui);
		if (entry == null)
		{
			entry = new AutoTranslation();
			translated.Add(entry);
		}
		entry.root = root;
		entry.recursive = recursive;
		entry.includeInactive = includeInactive;
		entry.ngui = ngui;
		Apply(entry);
	}

	private void Apply(AutoTranslation t)
	{
		if (t.ngui)
		{
			UILabel[] labels = t.recursive ? t.root.GetComponentsInChildren<UILabel>(t.includeInactive) : t.root.GetComponents<UILabel>();
			foreach (UILabel label in labels)
			{
				string word = Word(label.gameObject);
				if (word != null) label.text = word;
			}
		}
		else
		{
			Text[] texts = t.recursive ? t.root.GetComponentsInChildren<Text>(t.includeInactive) : t.root.GetComponents<Text>();
			foreach (Text text in texts)
			{
				string word = Word(text.gameObject);
				if (word != null) text.text = word;
			}
		}
	}

	private string Word(GameObject go)
	{
		TranslationInfo info = go.GetComponent<TranslationInfo>();
		// Without a TranslationInfo, or with ignore set, the text is left unchanged.
		if (info == null || info.ignore) return null;
		return Trans[info.key];
	}
}
