// Picks the promo the main menu shows on arriving from a race, and shows the promo card that stands in for a
// rewarded video (URAds_old, when cross-promo videos are on).
// Promos: none until popups are unlocked (GameController.MayShowPromosOrPopups); otherwise the entry at the
// player's promo index in the "promotypes_order_per_level" setting, round the list, and the index moves on. The
// pack preview index (PreviewPackToShowIndex, read by the main menu) counts the pack promos picked before this
// one, so each pack promo shows the next pack of "packpreview_order_by_id". The daily challenge promo is
// dropped while offline or when the daily challenge is off for the player's segment.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PromoScreenShower : SingleSceneSingleton<PromoScreenShower>
{
    [SerializeField] private GameObject objectRewardedPromo;
    [SerializeField] private Text textCountdown;

    private Action<bool> onRewardedPromoDone;
    private Coroutine countdownRoutine;

    public PromoType DeterminePromoPopup(int promoIndex)
    {
        PlayerData playerData = GameController.PlayerData;
        if (!Singleton<GameController>.Instance.MayShowPromosOrPopups)
        {
            return PromoType.Unkown;
        }
        string[] order = DataSettingsModel.SeparateStringByComma(GameController.DataSheet.Settings.Get(Constants.PROMO_ORDER_PER_LEVEL));
        if (order == null)
        {
            return PromoType.Unkown;
        }
        promoIndex = Math.Max(0, promoIndex);
        int packPromosBefore = 0;
        for (int i = 0; i < promoIndex; i++)
        {
            if (Parse(order[i % order.Length]) == PromoType.AnimatedPack)
            {
                packPromosBefore++;
            }
        }
        PromoType promo = Parse(order[promoIndex % order.Length]);
        playerData.PromotypeToShowIndex = promoIndex + 1;
        playerData.PreviewPackToShowIndex = packPromosBefore;

        bool dailyChallengeOff = Application.internetReachability == NetworkReachability.NotReachable || RemoteSettingsUtil.ShouldDisableDailyChallengeForSegment;
        if (promo == PromoType.DailychallengePromo && dailyChallengeOff)
        {
            return PromoType.Unkown;
        }
        return promo;
    }

    private static PromoType Parse(string name)
    {
        PromoType promo;
        return Enum.TryParse(name, out promo) ? promo : PromoType.Unkown;
    }

    // Shows the promo card for the "crosspromo_video_countdown" seconds (real time, as the game may be paused),
    // then reports it watched; closing it early reports false.
    public void ShowRewardedPromo(Action<bool> onDone)
    {
        FinishRewardedPromo(false);
        onRewardedPromoDone = onDone;
        objectRewardedPromo.SetActive(true);
        countdownRoutine = StartCoroutine(CountdownRoutine(GameController.DataSheet.Settings.GetInt(Constants.CROSS_PROMO_VIDEO_COUTNDOWN, 5)));
    }

    private IEnumerator CountdownRoutine(int seconds)
    {
        for (int left = seconds; left > 0; left--)
        {
            textCountdown.text = left.ToString();
            yield return CoroutineUtil.WaitForSecondsRealtime(1f);
        }
        countdownRoutine = null;
        FinishRewardedPromo(true);
    }

    // The promo card's close button.
    public void OnPress_CloseRewardedPromo()
    {
        FinishRewardedPromo(false);
    }

    private void FinishRewardedPromo(bool watched)
    {
        if (countdownRoutine != null)
        {
            StopCoroutine(countdownRoutine);
            countdownRoutine = null;
        }
        objectRewardedPromo.SetActive(false);
        Action<bool> done = onRewardedPromoDone;
        onRewardedPromoDone = null;
        if (done != null)
        {
            done(watched);
        }
    }
}
