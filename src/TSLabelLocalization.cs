/*
 * Unity component that fills a Text label with the translation of a serialized key and gives it
 * the active language's font. Start gets the TSLocalization singleton, finds the Text, applies the
 * text and font once, and then subscribes UpdateText to OnLocalizationUpdated so that later
 * language changes refresh the label. OnDestroy removes that subscription. When the static
 * IsLocalizationEnabled flag is off, Start and UpdateText both return early and the label stays as
 * authored. Subclasses can override Start and SetText to change how the text is produced.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class TSLabelLocalization : MonoBehaviour {

	protected virtual void Start () {

		TSLocalization = Singleton<global::TSLocalization>.Instance;

		if (!global::TSLocalization.IsLocalizationEnabled) {
			return;
		}

		if (text == null) {
			text = gameObject.GetComponent<Text>();
		}

		if (text == null) {
			Debug.LogError ("Could not find Text component on object named: " + name);
			return;
		}

		if (!string.IsNullOrEmpty (key)) {
			SetText (text, key);
		}

		// fontIndex is only compared with -1; any value of 0 or more, including the default 0,
		// applies the language font.
		if (fontIndex > -1) {
			SetLabelFont (text);
		}

		TSLocalization.OnLocalizationUpdated += UpdateText;
	}


	void OnValidate () {
		if (automagicallyGetTextComponent && text == null) {
			text = GetComponent<Text> ();
		}
	}


	void OnDestroy () {
		if (TSLocalization != null) {
			TSLocalization.OnLocalizationUpdated -= UpdateText;
		}
	}


	private void UpdateText () {

		if (!global::TSLocalization.IsLocalizationEnabled) {
			return;
		}
	
		SetLabelFont (text);
		if (text != null && !string.IsNullOrEmpty (key)) {
			SetText (text, key);
		}
	}


	protected virtual void SetText (Text text, string key) {

		// With localization off, the raw key is shown, cut to maxCharacters; translations below
		// are never clamped.
		if (!global::TSLocalization.IsLocalizationEnabled) {
			string clampedKey = ClampText(key);
			text.text = forceUppercase ? clampedKey.ToUpper () : clampedKey;
			return;
		}

		// When localizeAutomatically is false the label keeps its text, so a subclass can set it
		// another way.
		if (localizeAutomatically) {
			string translation = global::TSLocalization.GetTranslation(key);
			text.text = forceUppercase ? translation.ToUpper () : translation;
		}
	}


	protected string ClampText (string text) {
		// With maxCharacters 5, "Settings" becomes "Setti".
		if (text.Length > maxCharacters ) {
			Debug.LogWarning ("Translation is larger than the maximum amount of characters! Cutting off text, the key = " + key);
			text = text.Substring (0, maxCharacters);
		}
		return text;
	}


	private void SetLabelFont (Text text) {

		// GetFont caches one Font per size, so labels with the same font size share it; a null
		// result leaves the current font.
		Font setFont = TSLocalization.GetFont (text.fontSize);
		if (setFont == null) {
			return;
		}
		text.font = setFont;
	}


	[SerializeField]
	protected string key = string.Empty;

	[SerializeField]
	private int fontIndex;

	[SerializeField]
	private int maxCharacters;

	[SerializeField]
	protected bool localizeAutomatically = true;

	[SerializeField]
	protected bool forceUppercase;

	[SerializeField]
	private bool automagicallyGetTextComponent = true;

	[SerializeField]
	private Text text;

	protected TSLocalization TSLocalization;
}
