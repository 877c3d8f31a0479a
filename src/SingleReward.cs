/// <summary>
/// One entry of a reward: its type (RewardIdentifiers, e.g. "gold", "ride", "PU_Shield") and its value
/// (an amount, or the identifier of the item).
/// </summary>
[System.Serializable]
public class SingleReward
{
	public string rewardType;
	public string rewardValue;

	public SingleReward(string rewardType, string rewardValue)
	{
		this.rewardType = rewardType;
		this.rewardValue = rewardValue;
	}
}
