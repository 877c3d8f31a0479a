/*
 * Label localizer that fills a format placeholder in the translated text with extra data,
 * currently the application version. When localization is disabled it defers to the base SetText.
 * When enabled, it writes text only if localizeAutomatically is set, uppercasing first when
 * forceUppercase is set.
 */
using UnityEngine;
using UnityEngine.UI;

    public class TSLabelLocalizationCustomData : TSLabelLocalization
    {

        [Space]
        [Header("customData")]
        [SerializeField]
        CustomDataType customDataType;

        public enum CustomDataType
        {
            VERSION
        }

        protected override void SetText(Text text, string key) {
            if(!TSLocalization.IsLocalizationEnabled)
		    {
			    base.SetText(text,key);
			    return;
		    }

		    if(localizeAutomatically)
		    {
			    string translation = TSLocalization.GetTranslation(key, true);
                if (forceUppercase)
                {
                     translation= translation.ToUpper();
                }
                switch (customDataType)
                {
                    case CustomDataType.VERSION:
                        // The translation is used as a format string: "{0}" becomes
                        // Application.version, and stray braces make string.Format throw.
                        text.text = string.Format(translation, Application.version);
                        break;

                    default:
                        text.text = translation;
                        break;
                }
                
		    }
        }
    }
