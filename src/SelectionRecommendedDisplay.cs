// Display at the bottom of the selection screen of the saved character or ride: its image and name and, for a
// campaign level, whether its stats reach the level's recommended stats. The image is loaded again only for
// another identifier, or when forced.
using UnityEngine;
using UnityEngine.UI;

public class SelectionRecommendedDisplay : MonoBehaviour
{
    [SerializeField] private Image imageSelected;
    [SerializeField] private Text textName;
    [SerializeField] private GameObject objectRecommended;
    [SerializeField] private GameObject objectNotRecommended;

    private string shownIdentifier;

    // showRecommendedState false (as passed for the ride) hides both recommendation marks.
    public void UpdateDisplay(SelectionType type, LevelSelectionType levelType, string identifier, bool forced, bool showRecommendedState = true)
    {
        bool isCharacter = type == SelectionType.Character;
        if (forced || identifier != shownIdentifier)
        {
            shownIdentifier = identifier;
            imageSelected.sprite = GetLargeImage(identifier);
        }
        textName.text = GetLocalizedName(identifier);

        bool showState = showRecommendedState && levelType == LevelSelectionType.Normal;
        bool meetsRecommended = false;
        if (showState)
        {
            int level = GameController.PlayerData.selectedLevelIndex;
            ParsedDataSheet dataSheet = GameController.DataSheet;
            meetsRecommended = isCharacter ? dataSheet.Characters.CheckRecommendedStats(identifier, level) : dataSheet.Rides.CheckRecommendedStats(identifier, level);
        }
        objectRecommended.SetActive(showState && meetsRecommended);
        objectNotRecommended.SetActive(showState && !meetsRecommended);
    }

    // Name and image of a character or ride identifier (null image for an unknown one).
    public static string GetLocalizedName(string identifier)
    {
        ParsedDataSheet dataSheet = GameController.DataSheet;
        return IdentifierUtil.IsCharacterId(identifier) ? dataSheet.Characters.GetLocalizedNameForCharacter(identifier) : dataSheet.Rides.GetLocalizedNameForRide(identifier);
    }

    public static Sprite GetLargeImage(string identifier)
    {
        ParsedDataSheet dataSheet = GameController.DataSheet;
        if (IdentifierUtil.IsCharacterId(identifier))
        {
            DataCharacter character = dataSheet.Characters.GetCharacterByIdentifier(identifier);
            return character != null ? character.GetLargeImage() : null;
        }
        DataRide ride = dataSheet.Rides.GetRideByIdentifier(identifier);
        return ride != null ? ride.GetLargeImage() : null;
    }
}
