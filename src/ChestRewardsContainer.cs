/*
 * Fills a fixed set of serialized reward panels from a list of rewards and drives the
 * chest-opening effects. SetRewards pairs rewards with panels by index, while ResetAnimation and
 * PlayAnimation run over the same effect groups.
 */
using System;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardsContainer : MonoBehaviour
{
	[Serializable]
	private class RewardPanel
	{
		public GameObject gameObject;

		public Text textRewardValue;

		public Image imageReward;
	}

	[SerializeField]
	private List<RewardPanel> chestRewards = new List<RewardPanel>();

	[SerializeField]
	private List<TSEffectsGroup> openChestRewardEffects;

	public void SetRewards(List<SingleReward> rewards)
	{
		int index = 0;
		// Rewards past the panel count are dropped; with 3 rewards and 5 panels, panels 0-2 show
		// and 3-4 hide.
		while (index < rewards.Count && index < chestRewards.Count)
		{
			RewardPanel rewardPanel = chestRewards[index];
			SingleReward singleReward = rewards[index];
			chestRewards[index].gameObject.SetActive(true);
			string iconKey = singleReward.rewardValue;
			int amount = 0;
			// For prizewheel the parse is skipped and amount stays 0; either branch makes the type
			// the icon key.
			if (singleReward.rewardType == "prizewheel" || int.TryParse(singleReward.rewardValue, out amount))
			{
				iconKey = singleReward.rewardType;
			}
			rewardPanel.imageReward.sprite = RewardManager.GetSprite(SpriteSize.Small, singleReward.rewardType, iconKey);
			// The icon key differs from the type only when the value was not numeric, so such rewards and
			// prizewheel get no number.
			if (singleReward.rewardType != iconKey || singleReward.rewardType == "prizewheel")
			{
				rewardPanel.textRewardValue.text = string.Empty;
			}
			else
			{
				rewardPanel.textRewardValue.text = amount.ToString();
			}
			index++;
		}
		// Hides leftover panels so rewards from an earlier call don't stay visible.
		while (index < chestRewards.Count)
		{
			chestRewards[index].gameObject.SetActive(false);
			index++;
		}
	}

	public void ResetAnimation()
	{
		for (int i = 0; i < openChestRewardEffects.Count; i++)
		{
			openChestRewardEffects[i].ResetTweensManual();
		}
	}

	public void PlayAnimation()
	{
		for (int i = 0; i < openChestRewardEffects.Count; i++)
		{
			openChestRewardEffects[i].Play(true);
		}
	}
}
