// The three stat rows of the selection screen's left panel for the character or ride on show: each row's
// upgrade level and gold price, measured against its share of the selected level's recommended stats (the
// level's total split over the three stats; shown for campaign levels only, else 0).
using UnityEngine;

public class RecommendedStatBlocksController : MonoBehaviour
{
    [SerializeField] private StatBlocksContainer statBlockOne;
    [SerializeField] private StatBlocksContainer statBlockTwo;
    [SerializeField] private StatBlocksContainer statBlockThree;

    public void UpdateValues(DataSelectable data, bool showRecommended, bool adAvailable)
    {
        bool isCharacter = data is DataCharacter;
        if (!isCharacter && !(data is DataRide))
        {
            return;
        }
        PlayerData playerData = GameController.PlayerData;
        ParsedDataSheet dataSheet = GameController.DataSheet;
        bool owned = isCharacter ? playerData.CharacterUnlocks.HasUnlocked(data.identifier) : playerData.RideUnlocks.HasUnlocked(data.identifier);
        int level = playerData.selectedLevelIndex;
        int total = !showRecommended ? 0 : isCharacter ? dataSheet.Levels.GetRecommendedCharacterStats(level) : dataSheet.Levels.GetRecommendedRideStats(level);
        StatBlocksContainer[] blocks = { statBlockOne, statBlockTwo, statBlockThree };
        for (int i = 0; i < blocks.Length; i++)
        {
            UpgradeRecord record = UpgradeModel.GetUpgradeRecord(data.identifier, isCharacter ? DataSelectableType.Character : DataSelectableType.Ride, i + 1);
            int recommended = total / 3 + (i < total % 3 ? 1 : 0);
            blocks[i].UpdateBlocks(GetStatName(isCharacter, i + 1), record.upgradeLevel, record.goldCost, recommended, owned, adAvailable && record.isAdUpgradeable);
        }
    }

    // Stat 1-3: balance, boost, special for a character; acceleration, speed, strength for a ride (as UpgradeModel).
    public static string GetStatName(bool isCharacter, int statNumber)
    {
        return isCharacter ? ((CharacterStatType)(statNumber - 1)).ToString() : ((RideStatType)(statNumber - 1)).ToString();
    }
}
