using System;

/// <summary>
/// class for holding all quest data.
/// </summary>
[Serializable]
public class DataQuest
{
    /// <summary>
    /// unique id.
    /// </summary>
    public string identifier;

    /// <summary>
    /// type of quest.
    /// </summary>
    public QuestType type;

    /// <summary>
    /// type represented in string.
    /// </summary>
    public string typeString;

    /// <summary>
    /// id of the referenced item or etc.
    /// </summary>
    public string conditionIdentifier;

    /// <summary>
    /// minimum rank needed to accept this quest.
    /// </summary>
    public int requiredRank;

    /// <summary>
    /// quantity quota.
    /// </summary>
    public int quantity;

    /// <summary>
    /// duration type of the quest.
    /// </summary>
    public QuestDuration duration;

    /// <summary>
    /// getting quantity.
    /// </summary>
    public int rewardQuantity;


    /// <summary>
    /// reward type.
    /// </summary>
    public QuestRewardType rewardType;

    /// <summary>
    /// separator char for parsing quantity values.
    /// </summary>
    const char C_SEPARATOR = '-';

    /// <summary>
    /// Builds a quest from one data-sheet row. A ranged quantity is rolled here, so each load may
    /// give a different quota.
    /// </summary>
    public DataQuest(RawDataSheet.RawDataQuest raw)
    {
        this.identifier = raw.identifier;
        this.type = EnumExtensions.ParseIdentifierEnum<QuestType>(raw.type);
        this.duration = EnumExtensions.ParseIdentifierEnum<QuestDuration>(raw.duration);
        this.rewardType = EnumExtensions.ParseIdentifierEnum<QuestRewardType>(raw.rewardType);
        this.conditionIdentifier = raw.conditionIdentifier;
        this.requiredRank = raw.requiredRank;
        this.rewardQuantity = raw.rewardQuantity;

        // Must run after identifier is set, since a parse error logs the quest id.
        ParseQuantityValue(raw.quantity);

        this.typeString = raw.type;
    }

    /// <summary>
    /// quantity needs can range, we need to parse them as this.
    /// </summary>
    /// <param name="value"></param>
    void ParseQuantityValue(string value)
    {
        // Stays 1 if a range does not split into exactly two parts, e.g. "1-2-3".
        this.quantity = 1;
        if (value.Contains(C_SEPARATOR.ToString()))
        {
            string[] values = value.Split(C_SEPARATOR);

            if (values.Length != 2)
            {
                UnityEngine.Debug.LogErrorFormat("Unable to parse quantity value for quest {0} , please check the datasheet!", identifier);
                return;
            }

            int min = 0;
            int max = 1;

            int.TryParse(values[0], out min);
            int.TryParse(values[1], out max);

            // The int overload of Random.Range excludes max, so +1 makes it inclusive: "3-5" gives
            // 3, 4 or 5.
            this.quantity = UnityEngine.Random.Range(min, max + 1);
        }
        else
        {
            int parsedQuantity = 1;

            int.TryParse(value, out parsedQuantity);
            this.quantity = parsedQuantity;
        }
    }
}
