/// <summary>
/// key.TSLocalize(): the translation of a localization key in the active language.
/// </summary>
public static class TSLocalizeExtensions
{
	public static string TSLocalize(this string key)
	{
		return TSLocalization.GetTranslation(key);
	}
}
