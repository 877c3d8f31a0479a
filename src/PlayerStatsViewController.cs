// The bar over the menu screens: the player's gold, diamonds and level from PlayerData, kept up to date through
// the currency and level events, and the shared back button, which runs the back action of the screen on show.
using System;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsViewController : TSViewController
{
    // Set when the menu is entered anew (first start, or back from a race); the next ShowPlayerStats plays the
    // bar's transition in once.
    public static bool CanPlayTransition;

    // Installed by the screen on show (store, selection, settings...), which clears it when it goes; the back
    // button runs it.
    public static Action CurrentBackAction;

    [SerializeField] private Text textGold;
    [SerializeField] private Text textDiamonds;
    [SerializeField] private Text textLevel;
    [SerializeField] private GameObject objectBackButton;

    private void OnEnable()
    {
        PlayerCurrencyModel.onUserCurrencyDataUpdated += OnCurrencyUpdated;
        PlayerExperienceModel.onUserLevelDataUpdated += OnLevelUpdated;
        Refresh();
    }

    private void OnDisable()
    {
        PlayerCurrencyModel.onUserCurrencyDataUpdated -= OnCurrencyUpdated;
        PlayerExperienceModel.onUserLevelDataUpdated -= OnLevelUpdated;
    }

    public void ShowPlayerStats()
    {
        gameObject.SetActive(true);
        Refresh();
        if (CanPlayTransition)
        {
            CanPlayTransition = false;
            StartTransitionIn();
        }
    }

    public void ShowBackButton()
    {
        objectBackButton.SetActive(true);
    }

    public void HideBackButton()
    {
        objectBackButton.SetActive(false);
    }

    public bool IsShowingBackButton()
    {
        return objectBackButton.activeSelf;
    }

    // The back button.
    public void OnBackButtonClick()
    {
        if (CurrentBackAction != null)
        {
            CurrentBackAction();
        }
    }

    private void Refresh()
    {
        PlayerData playerData = GameController.PlayerData;
        if (playerData == null || GameController.DataSheet == null)
        {
            return;
        }
        OnCurrencyUpdated(playerData.Currencies.currencyData.goldAmount, playerData.Currencies.currencyData.diamondAmount);
        textLevel.text = playerData.Experience.PlayerLevel.ToString();
    }

    private void OnCurrencyUpdated(int gold, int diamonds)
    {
        textGold.text = gold.ToString();
        textDiamonds.text = diamonds.ToString();
    }

    private void OnLevelUpdated(int level, float progress)
    {
        textLevel.text = level.ToString();
    }
}
