/*
 * Links the Tapjoy offer wall to the game's diamond rewards. On Awake, if the offer wall is
 * allowed, it registers static Tapjoy event handlers, connects, and asks for the currency balance.
 * A successful connection creates the placement and requests its content, and a content-ready
 * event sets offerWallAvailable. Any nonzero Tapjoy balance is spent back to zero, and each
 * confirmed spend is added to PlayerData.cachedAmountTapjoyDiamondsToReward and saved.
 * AddCachedTapjoyDiamondsToUphillRush later pays that cache out through RewardManager.
 */
using System;
using Newtonsoft.Json;
using TapjoyUnity;
using UnityEngine;

public sealed class TapjoyWrapper : Singleton<TapjoyWrapper> {
    /// <summary>
    /// Name used to create the placement; the handlers compare the stored placement object by
    /// reference, not by this name.
    /// </summary>
    public const string C_PLACEMENT_FREE_DIAMOND_BUTTON = "Free Diamond button";
    public const float TAPJOY_AUTO_OPEN_TIMEOUT = 5f;
    private const string SDK_Key_Android = "YOUR_TAPJOY_ANDROID_SDK_KEY";
    private const string SDK_Key_iOS = "YOUR_TAPJOY_IOS_SDK_KEY";
    
    private bool isInitialized;
    /// <summary>
    /// True from a SpendCurrency call until its success or failure response; while it is set,
    /// balance responses start no second spend.
    /// </summary>
    private bool isSpending;
    /// <summary>
    /// Amount of the pending spend, credited when the success response arrives and then reset to 0;
    /// e.g. balance 40 leads to spending 40, then the cache grows by 40.
    /// </summary>
    private int activeAmountOfTapjoyDiamondsSpending;
    private TJPlacement offerWallPlacementFreeDiamondButton;
    
    /// <summary>
    /// Starts false; it is set true when placement content is ready and false again when the wall
    /// is opened.
    /// </summary>
    public readonly EventVariable<TapjoyWrapper, bool> offerWallAvailable;

    #region Properties

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    #endregion


    #region Initialization
    private TapjoyWrapper() {
        offerWallAvailable = new EventVariable<TapjoyWrapper, bool>(this, false, false);
    }

    private void Awake() {
        if (!isInitialized) {
            Initialize();
        }
    }

    private void Initialize()
    {
        // When not allowed, nothing is registered or connected, isInitialized stays false and the
        // placement stays null.
        if (!ShouldShowOfferwall)
        {
            Debug.LogFormat("TJ - Skipping Offerwall Initialization (ShouldShowOfferwall == {0})", ShouldShowOfferwall);
            return;
        }

        Debug.Log("TJ - Initialize");
        RegisterTapjoyListeners();
        TryConnect();
        TryGetCurrency();

        isInitialized = true;
    }
    
    /// <summary>
    /// The Tapjoy events are static, so without unsubscribing they would keep calling into this
    /// destroyed instance.
    /// </summary>
    public override void OnDestroy() {
        UnregisterTapjoyListeners();
    }

    public static bool ShouldShowOfferwall {
        get {
            // Currently, Operating Type iOS automatically disables the Offerwall.
            if (Constants.OPERATING_TYPE == OperatingType.IOS) {
                return false;
            }
            // Both the remote switch and full user consent are required.
            return RemoteSettingsUtil.ShouldEnableOfferWallForDiamonds && SpilHelper.UserHasGivenFullConsent();
        }
    }
    #endregion
    
    private void RegisterTapjoyListeners() {
        Debug.Log("TJ - RegisterTapjoyListeners");
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismissed;
    }

    private void UnregisterTapjoyListeners() {
        Debug.Log("TJ - UnregisterTapjoyListeners");
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismissed;
    }

    #region Tapjoy Event Handlers
    private void HandleConnectSuccess() {
        Debug.Log("TJ - Connecting to Tapjoy succeeded");
        
        // The placement only exists after a connection, so OpenOfferWall and
        // RequestOfferWallContent depend on this path having run first.
        SetOfferWallPlacement();
        RequestOfferWallContent();
    }

    private void HandleConnectFailure() {
        Debug.Log("TJ - Connecting to Tapjoy failed");
    }

    void HandlePlacementContentReady(TJPlacement tjPlacement) {
        Debug.Log("TJ - HandlePlacementContentReady. tjPlacement.GetName(): " + tjPlacement.GetName());
        if (tjPlacement == offerWallPlacementFreeDiamondButton) {
            Debug.Log("tjPlacement == offerWallPlacementFreeDiamondButton");
            offerWallAvailable.value = true;
        }
    }

    void HandlePlacementContentDismissed(TJPlacement tjPlacement) {
        Debug.Log("TJ - HandlePlacementContentReady. tjPlacement.GetName(): " + tjPlacement.GetName());
        if (tjPlacement == offerWallPlacementFreeDiamondButton) {
            Debug.Log("tjPlacement == offerWallPlacementFreeDiamondButton");
            // The user may have earned currency in the wall, so the balance is queried again and
            // the response handler converts it.
            TryGetCurrency();
        }
    }
    #endregion
    
    #region Tapjoy methods
    private void TryConnect() {
        Debug.Log("TJ - TryConnect");
        // When already connected no connect event will fire, so the success handler runs directly
        // to still create the placement.
        if (Tapjoy.IsConnected) {
            Debug.Log("TJ - Already connected");
            HandleConnectSuccess();
            return;
        }
        
        // Any type other than Android uses the iOS key.
        if (Constants.OPERATING_TYPE == OperatingType.Android) {
            Tapjoy.Connect(SDK_Key_Android);
        }
        else {
            Tapjoy.Connect(SDK_Key_iOS);
        }
    }
    
    private void SetOfferWallPlacement() {
        Debug.Log("TJ - SetOfferWallPlacement");
        offerWallPlacementFreeDiamondButton = TJPlacement.CreatePlacement(C_PLACEMENT_FREE_DIAMOND_BUTTON);
    }
    
    private void RequestOfferWallContent() {
        Debug.Log("TJ - RequestOfferWallContent");
        offerWallPlacementFreeDiamondButton.RequestContent();
    }
    #endregion
    
    #region Tapjoy Callbacks
    private void HandleGetCurrencyBalanceResponse(string currencyName, int balance) {
        Debug.Log($"TJ - HandleGetCurrencyBalanceResponse:\n currencyName: {currencyName} balance: {balance}");

        // Currency === 0 will not call HandleSpendCurrencyResponse
        if (balance != 0 && !isSpending) {
                // A balance seen while a spend is pending is left alone; the spend response's
                // newBalance check picks up the rest.
                ConvertTapjoyToUphillRushCurrency(balance);
        }
    }
    
    public void HandleSpendCurrencyResponse(string currencyName, int newBalance) {
        Debug.Log($"TJ - HandleGetCurrencyBalanceResponse:\n currencyName: {currencyName} balance: {newBalance}");
        isSpending = false;
        // Credits the amount this wrapper requested, not a value taken from the response.
        AddDiamondsToUphillRushCachedDiamondsToReward(activeAmountOfTapjoyDiamondsSpending);
        activeAmountOfTapjoyDiamondsSpending = 0;
        
        // Make sure that all currency is cleaned from tapjoy's wallet
        if (newBalance != 0) {
            // E.g. 40 was spent while 10 more was earned: newBalance 10 starts a second spend of
            // 10.
            ConvertTapjoyToUphillRushCurrency(newBalance);
        }
    }

    // A failed spend leaves the currency in Tapjoy's wallet for a later balance response to spend.
    private void HandleSpendCurrencyResponseFailure(string error) {
        isSpending = false;
    }
    #endregion
    
    private void TryGetCurrency() {
        Debug.Log("TJ - TryGetCurrency");
        // The result arrives asynchronously in HandleGetCurrencyBalanceResponse.
        Tapjoy.GetCurrencyBalance();
    }
    
    private void ConvertTapjoyToUphillRushCurrency(int amount) {
        Debug.Log("TJ - ConvertTapjoyToUphillRushCurrency. amount: " + amount);
        // Stored so the success handler knows how much to credit.
        activeAmountOfTapjoyDiamondsSpending = amount;
        SpendTapjoyCurrency(activeAmountOfTapjoyDiamondsSpending);
    }

    private void AddDiamondsToUphillRushCachedDiamondsToReward(int amount) {
        Debug.Log("TJ - AddDiamondsToUphillRush. amount: " + amount);
        // Diamonds are cached here rather than granted at once, and the player data is saved right
        // away.
        PlayerData.cachedAmountTapjoyDiamondsToReward += amount;
        Singleton<GameController>.Instance.SavePlayerData(false, null);
    }

    private void ClearTapjoyWallet(int balance) {
        Debug.Log("TJ - ClearTapjoyWallet. balance: " + balance);
        SpendTapjoyCurrency(balance);
    }
    
    private void SpendTapjoyCurrency(int amount) {
        Debug.Log("TJ - SpendTapjoyCurrency. amount: " + amount);
        Tapjoy.SpendCurrency(amount);
        // Marks the spend as pending until Tapjoy answers with success or failure.
        isSpending = true;
    }

    public void OpenOfferWall() {
        Debug.Log("TJ - OpenOfferWall");
        // After showing, the wall is marked unavailable and fresh content is requested, so it
        // becomes available again on the next content-ready event.
        offerWallPlacementFreeDiamondButton.ShowContent();
        offerWallAvailable.value = false;
        RequestOfferWallContent();
    }

    public void AddCachedTapjoyDiamondsToUphillRush() {
        // The cache is read and zeroed before Reward is called; a zero cache still passes a reward
        // of zero diamonds.
        DataReward rewardsToReceive = new DataReward {diamondAmount = PlayerData.cachedAmountTapjoyDiamondsToReward};
        PlayerData.cachedAmountTapjoyDiamondsToReward = 0;
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.OfferWall, rewardsToReceive, "Offer Wall", string.Empty, null, 0, false);
    }
}
