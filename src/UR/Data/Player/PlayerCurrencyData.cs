/*
 * Serializable gold and diamond balances, last update time and changes since, held in anti-cheat
 * obscured types.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace UR.Data.Player
{
	[Serializable]
	public class PlayerCurrencyData
	{
		public ObscuredInt goldAmount;
		public ObscuredInt diamondAmount;
		public ObscuredLong latestUpdateTimeUTC;
		public ObscuredInt diffGoldSinceUpdate;
		public ObscuredInt diffDiamondsSinceUpdate;
	}
}
