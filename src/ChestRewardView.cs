// The game's chest reward view: shows the chest of a type closed, opens it over openDuration seconds (real
// time, so a paused game still opens it) and then shows the rewards it holds.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestRewardView : MonoBehaviour
{
    [System.Serializable]
    private class ChestVisual
    {
        public DailyQuestGrandPrizeChestType chestType;
        public GameObject closedChest;
        public GameObject openedChest;
    }

    [SerializeField] private List<ChestVisual> chests = new List<ChestVisual>();
    [SerializeField] private ChestRewardsContainer rewardsContainer = null;
    [SerializeField] private float openDuration = 1f;

    private DailyQuestGrandPrizeChestType chestType;
    private Coroutine openRoutine;

    public bool IsPlayingChestAnimation { get; private set; }

    public void SetRewards(DailyQuestGrandPrizeChestType chestType, List<SingleReward> rewards)
    {
        this.chestType = chestType;
        rewardsContainer.SetRewards(rewards);
    }

    /// <summary>
    /// Back to the closed chest of the set type; the rewards' show effects are reset until it opens.
    /// </summary>
    public void Prepare()
    {
        StopOpening();
        ShowChest(false);
        rewardsContainer.ResetAnimation();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        StopOpening();
        gameObject.SetActive(false);
    }

    public void PlayOpenChest()
    {
        if (IsPlayingChestAnimation)
        {
            return;
        }
        openRoutine = StartCoroutine(OpenChestRoutine());
    }

    private IEnumerator OpenChestRoutine()
    {
        IsPlayingChestAnimation = true;
        yield return CoroutineUtil.WaitForSecondsRealtime(openDuration);
        ShowChest(true);
        rewardsContainer.PlayAnimation();
        IsPlayingChestAnimation = false;
        openRoutine = null;
    }

    private void StopOpening()
    {
        if (openRoutine != null)
        {
            StopCoroutine(openRoutine);
            openRoutine = null;
        }
        IsPlayingChestAnimation = false;
    }

    private void ShowChest(bool opened)
    {
        foreach (ChestVisual chest in chests)
        {
            bool isThisChest = chest.chestType == chestType;
            if (chest.closedChest != null) chest.closedChest.SetActive(isThisChest && !opened);
            if (chest.openedChest != null) chest.openedChest.SetActive(isThisChest && opened);
        }
    }
}
