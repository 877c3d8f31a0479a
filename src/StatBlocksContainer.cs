/*
 * Animates one stat row as three filled bars and a counting number, and can also refresh the row's
 * upgrade buttons. UpdateBlocks sets the name and, when hasButtonsToUpdate is on, the price and
 * button states. It then restarts StartBlockFillRoutine, which runs four coroutines in parallel.
 * These step from the last finished values toward the new level and recommended value, one unit
 * every blockFillrateDelay seconds. When all four finish, the new values are stored as the
 * starting point for the next update, and the recommended alert is refreshed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class StatBlocksContainer : MonoBehaviour
{

    #region Texts
    [Header("Texts")]
    [SerializeField] private Text textStatName = default;
    [SerializeField] private Text textExtraValue = default;
    [SerializeField] private Text textUpgradePrice = default;
    [SerializeField] private Text textEnoughValue = default;
    [SerializeField] private Text textMissingValue = default;
    #endregion //Texts

    #region Images
    [Header("Images")]
    [SerializeField] private Image enoughStat = default;
    [SerializeField] private Image extraStat = default;
    [SerializeField] private Image missingStat = default;
    #endregion //Images

    #region Settings
    [Header("Settings")]
    [SerializeField] private bool hasButtonsToUpdate = default;
    #endregion //Settings

    #region Gameobjects
    [Header("Gameobjects")]
    [SerializeField] private GameObject objectUpgradeNotOwned = default;
    [SerializeField] private GameObject objectUpgradeOwned = default;
    [SerializeField] private GameObject objectUpgradeMax = default;
    [SerializeField] private GameObject objectUpgradeNotMax = default;
    [SerializeField] private GameObject objectUpgradeFree = default;
    [SerializeField] private GameObject objectRecommendedAlert = default;
    [SerializeField] private GameObject objectGoldPrizeContainer = default;

    #endregion //Gameobjects

    /// <summary>
    /// Hidden while the ad upgrade is available, since no gold price is shown then.
    /// </summary>
    [SerializeField] private GameObject coinIcon = default;

    private Coroutine fillingBlocksRoutine;
    private Coroutine enoughFillRoutine;
    private Coroutine missingFillRoutine;
    private Coroutine extraFillRoutine;
    private Coroutine textUpdateRoutine;
    /// <summary>
    /// Written only after all four animations finish. If an update is interrupted, these keep the
    /// values from before it, and the next animation starts from those.
    /// </summary>
    private int currentStatvalue = 0;
    private int currentRecommendedValue = 0;

    private float blockFillrateDelay = 0.03f;  // how many seconds it takes to fill up 1 block


    /// <summary>
    /// Returns early while the object is inactive, because Unity cannot start coroutines on an
    /// inactive GameObject. Stored values are left unchanged in that case.
    /// </summary>
    public void UpdateBlocks(string statName, int currentUpgradeLevel, int goldUpgradeCost, int recommendedStatValue, bool playerOwned, bool isAdUpgradeable)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        // Free Button settings
        bool adIsAvailable = isAdUpgradeable;
        // The ad upgrade is never offered during the tutorial, whatever isAdUpgradeable says.
        if(Tutorial.IsActive)
        {
            adIsAvailable = false;
        }


        textStatName.text = statName;

        if (hasButtonsToUpdate)
        {
            int cost = goldUpgradeCost;

            if(objectGoldPrizeContainer != null)
            {
                // Hidden when the cost is 0. UpdateButtons may then also hide it for a maxed stat.
                objectGoldPrizeContainer.SetActive(cost != 0);
            }

            coinIcon.SetActive(!adIsAvailable);
            // A cost of 150 with no ad shows "150". A cost of 0, or an available ad, shows the
            // translated earn label instead.
            textUpgradePrice.text = cost > 0 && !adIsAvailable ? cost.ToString() : TSLocalization.GetTranslation("common_monotize_earn_btn");
            objectUpgradeNotOwned.SetActive(!playerOwned);
            objectUpgradeOwned.SetActive(playerOwned);

            //Upgrade Button settings
            bool hasMaxStats = currentUpgradeLevel >= Constants.C_TotalStatCount;
            // An upgrade level of 20 or more counts as maxed. This also hides the gold price
            // container, on top of the cost check above.
            UpdateButtons(hasMaxStats, adIsAvailable);
        }

        // Stops the previous sequence so only one fill sequence drives the bars.
        // StartBlockFillRoutine then stops the previous sequence's child routines.
        if (fillingBlocksRoutine != null)
        {
            StopCoroutine(fillingBlocksRoutine);
            fillingBlocksRoutine = null;
        }
        
        fillingBlocksRoutine = StartCoroutine(StartBlockFillRoutine(currentUpgradeLevel, recommendedStatValue));
    }

    private void UpdateButtons(bool hasMaxStats, bool adIsAvailable)
    {
        objectUpgradeMax.SetActive(hasMaxStats);
        // Exactly one of the three states is shown: max when maxed, otherwise free when an ad is
        // available, otherwise the paid upgrade.
        objectUpgradeNotMax.SetActive(!adIsAvailable && !hasMaxStats);
        objectUpgradeFree.SetActive(adIsAvailable && !hasMaxStats);
        if(objectGoldPrizeContainer != null)
        {
            // Can only switch the container off, so the cost-based choice made in UpdateBlocks is
            // kept.
            objectGoldPrizeContainer.SetActive(objectGoldPrizeContainer.activeSelf && !hasMaxStats);
        }
    }

    private IEnumerator StartBlockFillRoutine(int targetStatValue, int recommendedStatValue)
    {
        // The yellow target is min(level, recommended), red is the recommended value and green is
        // the level. For level 7 with 10 recommended, that gives 7/10/7. For level 12 with 10
        // recommended, it gives 10/10/12.
        int targetYellow = Mathf.Min(targetStatValue, recommendedStatValue);
        int targetRed = recommendedStatValue;
        int targetGreen = targetStatValue;

        int currentYellow = Mathf.Min(currentStatvalue, currentRecommendedValue);
        int currentRed = currentRecommendedValue;
        int currentGreen = currentStatvalue;

        // Each unit adds 0.05 to fillAmount, so 20 units fill a bar completely.
        float stepFill = 0.05f;

        if(enoughFillRoutine != null)
        {
            StopCoroutine(enoughFillRoutine);
        }

        if(missingFillRoutine != null)
        {
            StopCoroutine(missingFillRoutine);
        }

        if(extraFillRoutine != null)
        {
            StopCoroutine(extraFillRoutine);
        }

        if(textUpdateRoutine != null)
        {
            StopCoroutine(textUpdateRoutine);
        }

        enoughFillRoutine = StartCoroutine(FillRoutine(enoughStat, currentYellow, targetYellow, stepFill, blockFillrateDelay));
        missingFillRoutine = StartCoroutine(FillRoutine(missingStat, currentRed, targetRed, stepFill, blockFillrateDelay));
        extraFillRoutine = StartCoroutine(FillRoutine(extraStat, currentGreen, targetGreen, stepFill, blockFillrateDelay));
        textUpdateRoutine = StartCoroutine(UpdateTextRoutine(currentGreen, targetGreen, targetStatValue, blockFillrateDelay));

        // Yielding a Coroutine waits until it ends. Because all four run at once, the wait lasts
        // as long as the longest one, roughly the largest step count times the delay.
        yield return enoughFillRoutine;
        yield return missingFillRoutine;
        yield return extraFillRoutine;
        yield return textUpdateRoutine;

        currentStatvalue = targetStatValue;
        currentRecommendedValue = recommendedStatValue;

        if(hasButtonsToUpdate)
        {
            // The alert shows only while the recommended value exceeds the new level.
            bool showsRecommendedStatsAlert = recommendedStatValue > targetStatValue;
            objectRecommendedAlert.SetActive(showsRecommendedStatsAlert);
        }
        
    }

    /// <summary>
    /// Shows exactly one of the three labels, matching the state. If any of the three is
    /// unassigned, nothing changes.
    /// </summary>
    private void SetTextValue(string valueText, ValueState state)
    {
        if(textEnoughValue == null || textExtraValue == null || textMissingValue == null)
        {
            return;
        }

        textEnoughValue.gameObject.SetActive(state == ValueState.EQUAL);
        textExtraValue.gameObject.SetActive(state == ValueState.ABOVE_TARGET);
        textMissingValue.gameObject.SetActive(state == ValueState.BELOW_TARGET);

        if(state == ValueState.EQUAL)
        {
            textEnoughValue.text = valueText;
            return;
        }

        if(state == ValueState.ABOVE_TARGET)
        {
            textExtraValue.text = valueText;
            return;
        }

        if(state == ValueState.BELOW_TARGET)
        {
            textMissingValue.text = valueText;
            return;
        }
    }

    /// <summary>
    /// Moves one unit toward endValue per step and sets fillAmount before each wait. From 3 to 6,
    /// it sets 0.2, 0.25 and 0.3 with three waits. If the start already equals the end, the bar is
    /// left untouched.
    /// </summary>
    private IEnumerator FillRoutine(Image bar, int startValue, int endValue, float stepFill, float delay)
    {
        while(startValue != endValue)
        {
            if(endValue > startValue)
            {
                startValue++;
            }
            else
            {
                startValue--;
            }

            bar.fillAmount = startValue * stepFill;
            yield return CoroutineUtil.WaitForSecondsRealtime(delay);
        }
    }

    /// <summary>
    /// If the values already match, no text is written and the label keeps its previous content.
    /// </summary>
    private IEnumerator UpdateTextRoutine(int currentValue, int targetValue, int recommendedValue, float delay)
    {
        while(currentValue != targetValue)
        {
            if(targetValue > currentValue)
            {
                currentValue++;
            }
            else
            {
                currentValue--;
            }

            SetTextValue(currentValue.ToString(), GetValueStateForValues(currentValue, recommendedValue));
            yield return CoroutineUtil.WaitForSecondsRealtime(delay);
        }
    }

    /// <summary>
    /// BELOW_TARGET means the target is larger than the current value. For example, current 4 and
    /// target 6 gives BELOW_TARGET.
    /// </summary>
    private static ValueState GetValueStateForValues(int current, int target)
    {
        if(target > current)
        {
            return ValueState.BELOW_TARGET;
        }
        if(target < current)
        {
            return ValueState.ABOVE_TARGET;
        }

        return ValueState.EQUAL;
    }

    private enum ValueState
    {
        BELOW_TARGET = -1,
        EQUAL = 0,
        ABOVE_TARGET = 1
    }
}
