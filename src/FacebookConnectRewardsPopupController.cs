/*
 * Fills a popup's reward slots from the "facebook_connected" reward collection each time the popup
 * is about to appear, and treats Back the same as declining through OnNo. Each reward gets an icon
 * from RewardManager and an optional amount label, and any slots beyond the number of rewards are
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public sealed class FacebookConnectRewardsPopupController : PopupViewController
{
	[SerializeField] private List<FacebookRewardContainer> rewardContainers = new List<FacebookRewardContainer>();

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		SetFacebookRewards();
	}

	public override void Back() 
	{
		OnNo();
	}

	private void SetFacebookRewards()
	{
		List<SingleReward> singleRewardCollection = GameController.DataSheet.Rewards.GetSingleRewardCollectionById("facebook_connected");
		int i = 0;
		// Stops at the shorter of the two lists, and i carries over into the second loop so that
		// only the unused containers get hidden.
		for (; i < singleRewardCollection.Count && i < rewardContainers.Count; i++)
		{
			SingleReward reward = singleRewardCollection[i];
			int intRewardValue = 0;
			string iconValue = reward.rewardValue;
			// Because || short-circuits, a prize wheel never reaches TryParse and intRewardValue
			// stays 0. A numeric value such as "50" also switches the icon key to the reward type,
			// while any other value is itself used as the icon key.
			if (reward.rewardType == "prizewheel" || int.TryParse(reward.rewardValue, out intRewardValue))
			{
				iconValue = reward.rewardType;
			}
			Sprite icon = RewardManager.GetSprite(SpriteSize.Small, reward.rewardType, iconValue);
			rewardContainers[i].icon.sprite = icon;
			if(icon != null)
			{
				// Sizes the image to the sprite's own pixel size.
				rewardContainers[i].icon.rectTransform.sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
			}
			else
			{
				Debug.Log("Unable to get sprite! rewardType = " + reward.rewardType + ", rewardValue = " + reward.rewardValue + ", iconValue = " + iconValue);
			}
			// A non-numeric value leaves iconValue different from the type, so the label is
			// blanked. Prize wheels are blanked explicitly because their parsed value is still 0.
			// Only parsed numbers such as 50 show text.
			if(reward.rewardType != iconValue || reward.rewardType == "prizewheel")
			{
				rewardContainers[i].amount.text = string.Empty;
			}
			else
			{
				rewardContainers[i].amount.text = intRewardValue.ToString();
			}
			rewardContainers[i].mainContainer.SetActive(true);
		}
		for(; i < rewardContainers.Count; i++)
		{
			rewardContainers[i].mainContainer.SetActive(false);
		}
	}

	[Serializable]
	public struct FacebookRewardContainer
	{
		public GameObject mainContainer;
		public Image icon;
		public Text amount;
	}
}
