/*
 * Drives one day cell of a seven-day daily bonus grid. SetData reads the player's login count from
 * GameController and decides whether this cell's day was claimed earlier, is today, or is still
 * ahead. It then toggles the matching groups of state objects and stores the today flag.
 * PlayNewRewardEffects and IsCurrentDayCell read that flag, so they reflect the last SetData call.
 * SetScaled switches the day container between zero size delta and the configured enlarged delta.
 */
using System;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusGridCell : MonoBehaviour {

    [SerializeField]
    private TSEffectsGroup inEffect = null;

    [SerializeField]
    private TSEffectsGroup bounceEffect = null;

    [SerializeField]
    private RectTransform dayContainer = null;

    [SerializeField]
    private Vector2 sizeDeltaForReceivedToday = Vector2.zero;

    [SerializeField]
    private Text[] textDayNumbers = new Text[0];

    [SerializeField]
    private Image rewardImage = null;

    [SerializeField]
    private GameObject[] receivedInPastObjects = new GameObject[0];

    [SerializeField]
    private GameObject[] receivedTodayObjects = new GameObject[0];

    [SerializeField]
    private GameObject[] notReceivedObjects = new GameObject[0];

    /// <summary>
    /// Set by SetData and false until it first runs, so before that the bounce effect never plays
    /// and IsCurrentDayCell returns false.
    /// </summary>
    private bool isNewReceivedReward = false;

    private ParsedDataSheet DataSheet {
        get {
            return GameController.DataSheet;
        }
    }

    private PlayerData PlayerData {
        get {
            return GameController.PlayerData;
        }
    }

    public void SetData(int dayNumber, Sprite cellSprite = null) {
        for (int i = 0; i < textDayNumbers.Length; i++) {
            textDayNumbers[i].text = String.Format(TSLocalization.GetTranslation("dailybonus_day_txt", true), dayNumber.ToString());
        }

        // Maps the running login count onto a 1 to 7 cycle: a count of 7 gives 7 and a count of 8
        // gives 1. A count of 0 gives 0, so no cell is treated as today or past.
        int currentCycleDay = (GameController.PlayerData.DailyLogins.DailyLoginCount - 1) % 7 + 1;
        bool receivedInPast = currentCycleDay > dayNumber;
        this.isNewReceivedReward = currentCycleDay == dayNumber;

        dayContainer.sizeDelta = Vector2.zero;

        // Instance ids of objects already switched on. An object listed in several arrays keeps
        // the state of the first group that activated it, so past wins over today, and today wins
        // over not received.
        List<int> updatedObjects = new List<int>();
        for (int i = 0; i < receivedInPastObjects.Length; i++) {
            GameObject stateObject = receivedInPastObjects[i];
            int id = stateObject.GetInstanceID();
            if (updatedObjects.Contains(id)) continue;

            stateObject.SetActive(receivedInPast);

            if (receivedInPast) {
                updatedObjects.Add(id);
            }
        }

        for (int i = 0; i < receivedTodayObjects.Length; i++) {
            GameObject stateObject = receivedTodayObjects[i];
            int id = stateObject.GetInstanceID();
            if (updatedObjects.Contains(id)) continue;

            stateObject.SetActive(isNewReceivedReward);

            if (isNewReceivedReward) {
                updatedObjects.Add(id);
            }
        }

        for (int i = 0; i < notReceivedObjects.Length; i++) {
            GameObject stateObject = notReceivedObjects[i];
            int id = stateObject.GetInstanceID();
            if (updatedObjects.Contains(id)) continue;

            stateObject.SetActive(!receivedInPast && !isNewReceivedReward);

            updatedObjects.Add(id);
        }

        updatedObjects.Clear();
        updatedObjects = null;

        // A null sprite keeps whatever sprite the image already shows.
        if (cellSprite != null) {
            rewardImage.sprite = cellSprite;
        }
    }

    public void SetScaled(bool scaled) {
        dayContainer.sizeDelta = !scaled ? Vector2.zero : sizeDeltaForReceivedToday;
    }

    public void PlayInEffect() {
        if (inEffect != null) {
            inEffect.Play(true);
        }
    }

    public void PlayNewRewardEffects() {
        if (isNewReceivedReward) {
            bounceEffect.Play(true);
        }
    }

    public bool IsCurrentDayCell() {
        return isNewReceivedReward;
    }


}
