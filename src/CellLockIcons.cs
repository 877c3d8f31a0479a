/*
 * Shows or hides the unlock-level badge on a character or ride selection cell. SetValues looks the
 * identifier up in the data sheet to get its gold unlock level, and checks the player's unlocks to
 * see whether it is owned. The badge shows the level number only when the item is not owned, its
 * unlock level is above zero, and that level is higher than the player's current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellLockIcons : MonoBehaviour
{
    #region Level Info
    [SerializeField] private Text textUnlockLevel = default;
    #endregion //Level Info

    #region Gameobjects
    [SerializeField] private GameObject objectLevelContainer = default;
    #endregion //Gameobjects

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public void SetValues(IdentifierType type, string identifier, bool isPackExclusiveCell)
    {
        int unlockLevel = 0;
        bool showForUnlock = false;
        bool isOwned = false;

        // Pack-exclusive cells skip the lookup and keep unlockLevel at 0, so their badge is always
        // hidden. Identifier types other than Character and Ride also leave it at 0.
        if(!isPackExclusiveCell)
        {
            switch(type)
            {
                case IdentifierType.Character:

                    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
                    if(character != null)
                    {
                        unlockLevel = character.goldUnlockLevel;
                        isOwned = PlayerData.CharacterUnlocks.GetCharacterById(identifier) != null;
                    }
                    break;

                case IdentifierType.Ride:

                    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
                    if(ride != null)
                    {
                        unlockLevel = ride.goldUnlockLevel;
                        isOwned = PlayerData.RideUnlocks.GetRideById(identifier) != null;
                    }
                    break;
            }
        }

        showForUnlock = unlockLevel > 0;

        if(isOwned)
        {
            objectLevelContainer.SetActive(false);
        }
        else
        {
            // The level must be strictly higher than the player's. For example, unlock level 12
            // shows "12" to a level 9 player but is hidden at level 12.
            if(showForUnlock && unlockLevel > PlayerData.Experience.PlayerLevel)
            {
                objectLevelContainer.SetActive(true);
                textUnlockLevel.text = unlockLevel.ToString();
            }
            else
            {
                objectLevelContainer.SetActive(false);
            }
        }
    }
}
