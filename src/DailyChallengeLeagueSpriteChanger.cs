/*
 * Picks the sprite for an Image from the highest unlocked daily challenge league, or uses a VIP
 * sprite when the player has a VIP subscription. Start waits until PlayerData exists, subscribes
 * to level updates and does the first refresh. Level updates and re-enables then call the same
 * refresh, and OnDestroy unsubscribes. lastSetLeague records the league last applied so OnEnable
 * can skip refreshes that would change nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inspector entry that maps a league to its badge sprite and an optional label background.
/// </summary>
[System.Serializable]
public class DailyChallengeSpritePair
{
    public DailyChallengeLeague League;
    public Sprite sprite;
    public Sprite labelBackground;
}

public class DailyChallengeLeagueSpriteChanger : MonoBehaviour
{
    [SerializeField] private Image image;
	[SerializeField] private Image textBackground;

    /// <summary>
    /// Entries are searched in order and the first one whose League matches is used. A league with
    /// no entry leaves the current sprites unchanged.
    /// </summary>
    [SerializeField] private List<DailyChallengeSpritePair> dailyChallengeLeagueSprites = new List<DailyChallengeSpritePair>();
    [SerializeField] private Sprite VIPSprite;

	private DailyChallengeLeague lastSetLeague;

	private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    IEnumerator Start()
    {
        while (this.PlayerData == null)
        {
            // Waits for PlayerData to be assigned before the subscription and first refresh.
            yield return null;
        }

        PlayerExperienceModel.onUserLevelDataUpdated += this.OnPlayerLevelUpdate;

        this.UpdateSpriteBasedOnPlayerLevel(this.PlayerData.Experience.PlayerLevel);
    }

	void OnEnable() {
		var currentLeague = Singleton<DailyChallengeController>.Instance.league;
		// Refreshes on re-enable only when the controller's league differs from the one last
		// shown. Before PlayerData is assigned, Start does the first refresh.
		if (lastSetLeague != currentLeague && this.PlayerData != null)
		{
			this.UpdateSpriteBasedOnPlayerLevel(this.PlayerData.Experience.PlayerLevel);
		}
	}

    private void OnPlayerLevelUpdate(int playerLevel, float notused)
    {
        this.UpdateSpriteBasedOnPlayerLevel(playerLevel);
    }

    void OnDestroy()
    {
        PlayerExperienceModel.onUserLevelDataUpdated -= this.OnPlayerLevelUpdate;
    }

    private void UpdateSpriteBasedOnPlayerLevel(int playerLevel)
    {
        // The VIP sprite takes precedence over every league entry, but this branch returns before
        // lastSetLeague is written, so that field keeps its previous value.
        if (this.PlayerData.HasVIPSubscription && this.VIPSprite != null)
        {
            this.image.sprite = this.VIPSprite;
            return;
        }

        var highestLeagueID = DailyChallengeModel.GetHighestUnlockedLeague();
        for (var i = 0; i < dailyChallengeLeagueSprites.Count; i++)
        {
            var pair = dailyChallengeLeagueSprites[i];
            if (pair.League != highestLeagueID)
            {
                continue;
            }
            image.sprite = pair.sprite;
			// The label background changes only when both the target Image and the entry's sprite
			// are set; otherwise the previous background stays.
			if (this.textBackground != null && pair.labelBackground != null) {
				this.textBackground.sprite = pair.labelBackground;
			}
            break;
        }
		this.lastSetLeague = highestLeagueID;
    }
}
