/*
 * Serializable settings for one language: its display name, matching system language, fallback
 * font, per-platform OS font names and the name of its translation file.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

[Serializable]
public class LanguageSetting {

	public string name;
	public string languageString;
	public SystemLanguage unityRepresentative = SystemLanguage.Unknown;
	public Font font;
	public List<string> useDefaultAndroidFonts = new List<string>();
	public List<string> useDefaultiOSFonts = new List<string>();
	public List<string> useDefaultStandard = new List<string>();

	public string dataSheetRow = string.Empty;
	public string fileName = string.Empty;

	/// <summary>
	/// Cache filled by TSLocalization.GetFont, keyed by font size.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, Font> loadedFonts = new Dictionary<int, Font>();
}
