using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character display. Assigns character large image to UI.
/// </summary>
public class CharacterDisplay : ItemDisplay<DataCharacter>
{
    [SerializeField]
    private Image characterImage;

    /// <summary>
    /// A null new value leaves the previous sprite on screen rather than clearing it.
    /// </summary>
    protected override void OnValueChanged_Data(DataCharacter oldValue, DataCharacter newValue)
    {
        if (newValue == null)
        {
            return;
        }
        characterImage.sprite = newValue.GetLargeImage();
    }
}
