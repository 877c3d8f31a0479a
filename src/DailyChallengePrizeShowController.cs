/*
 * Shows the other prize for rank 1 in the player's highest unlocked league, as either a character
 * image or a ride image. UpdateImages runs on enable and on each level update. It hides both
 * images, then starts an asynchronous sprite load for whichever kind the prize identifier names. A
 * load callback applies its sprite only if no newer UpdateImages call has started, which is
 * tracked through updateCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengePrizeShowController : MonoBehaviour
{
    [SerializeField] private Image characterImage;
    [SerializeField] private Image rideImage;

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    /// <summary>
    /// Counts the updates, so a sprite load that answers after a newer update is dropped.
    /// </summary>
    private int updateCount;

    private void Start()
    {
        // The handler is added here and removed in OnDestroy, so level updates still refresh the
        // images while the object is disabled.
        PlayerExperienceModel.onUserLevelDataUpdated += this.OnPlayerLevelUpdate;
    }

    private void OnPlayerLevelUpdate(int playerLevel, float nextLevelProgress)
    {
        this.UpdateImages();
    }

    private void OnDestroy()
    {
        PlayerExperienceModel.onUserLevelDataUpdated -= this.OnPlayerLevelUpdate;
    }

    private void OnEnable()
    {
        this.UpdateImages();
    }

    private void UpdateImages()
    {
        // Returns before hiding anything, so when there is no data sheet the images keep whatever
        // state they had.
        if (this.DataSheet == null)
        {
            return;
        }

        var league = DailyChallengeModel.GetHighestUnlockedLeague();
        var dailyChallengeReward = this.DataSheet.DailyChallengeRewards.GetRewardByRankAndLeague(1, league);

        // Both images start hidden, so a missing reward, a reward with no other prize, or an
        // identifier that is neither a character nor a ride leaves nothing shown.
        this.rideImage.gameObject.SetActive(false);
        this.characterImage.gameObject.SetActive(false);
        // Example: update 3 is still loading when a level update starts update 4. Update 3's
        // callback then sees updateCount 4 and is ignored.
        int update = ++this.updateCount;

        if (dailyChallengeReward == null)
        {
            return;
        }
        if (!dailyChallengeReward.HasOtherPrize())
        {
            return;
        }

        string otherPrizeString = dailyChallengeReward.otherPrizes;
        if (IdentifierUtil.IsCharacterId(otherPrizeString))
        {
            string spriteForCharacter = this.DataSheet.Characters.GetSmallImagePath(otherPrizeString);
            Singleton<ResourceLoader>.Instance.LoadSprite(spriteForCharacter, (Sprite sprite) =>
            {
                // The null check also skips the callback when the Image was destroyed before the
                // load finished, because Unity treats destroyed objects as equal to null.
                if (this.characterImage != null && update == this.updateCount)
                {
                    ShadingType shadingType = this.DataSheet.Characters.GetOverrideMaterialForIdentfier(otherPrizeString);
                    this.characterImage.material = shadingType.GetMaterial();
                    this.characterImage.sprite = sprite;
                    // The image becomes visible only if the load returned a sprite.
                    this.characterImage.gameObject.SetActive(sprite != null);
                }
            });
        }
        else if (IdentifierUtil.IsRideId(otherPrizeString))
        {
            string spriteForRide = this.DataSheet.Rides.GetSmallImagePath(otherPrizeString);
            Singleton<ResourceLoader>.Instance.LoadSprite(spriteForRide, (Sprite sprite) =>
            {
                if (this.rideImage != null && update == this.updateCount)
                {
                    ShadingType shadingType = this.DataSheet.Rides.GetOverrideMaterialForIdentfier(otherPrizeString);
                    this.rideImage.material = shadingType.GetMaterial();
                    this.rideImage.sprite = sprite;
                    this.rideImage.gameObject.SetActive(sprite != null);
                }
            });
        }
    }
}
