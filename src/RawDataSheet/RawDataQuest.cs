namespace RawDataSheet
{
	/// <summary>
	/// Raw row of the daily quest sheet. type, duration and rewardType are the names of QuestType,
	/// QuestDuration and QuestRewardType; quantity is a number or a range such as "3-5".
	/// </summary>
	[System.Serializable]
	public class RawDataQuest
	{
		public string identifier;
		public string type;
		public string quantity;
		public string duration;
		public string conditionIdentifier;
		public int requiredRank;
		public int rewardQuantity;
		public string rewardType;
	}
}
