/*
 * Chooses which start button the level selection screen shows, and what pressing start does. Init
 * must first supply the SelectionViewController; until then every public entry point returns
 * without doing anything. UpdateDisplay stores the level type and refreshes the buttons through
 * UpdateStartButton, which caches whether the selected character and ride meet the level's
 * recommended stats. OnStartLevelButtonClicked reads those cached flags. It may divert the player
 * to a try-out screen, either a periodic forced recommendation or the missing recommended gear.
 * Otherwise it latches ignoreButtons and starts the game mode for the current type through
 * GameController.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class SelectionStartController : MonoBehaviour
{
    #region Start buttons
    [Header("Start buttons")]
    [SerializeField] private GameObject greenStartButtonGameObject = default;
    [SerializeField] private GameObject redStartButtonGameObject = default;
    [SerializeField] private GameObject goldDailyChallengeStartButtonGameObject = default;
    [SerializeField] private Text anteAmountLabel = default;

    #endregion //Start buttons

    #region External elements
    [Header("External elements")]
    [SerializeField] private SelectWorldViewController selectWorldViewController = default;
    [SerializeField] private IAPInstantBuyCurrencyPopupView instantBuyCurrencyPopup = default;
    #endregion //External elements

    /// <summary>
    /// Written only by UpdateStartButton, as are the two flags below. The click handler therefore
    /// sees the state from the last refresh, not a fresh check.
    /// </summary>
    private bool hasRecommendedStats = false;
    private bool charRecommended;
    private bool rideRecommended;
    private bool ignoreButtons = false;  // if one button was pressed, prevent the others from firing
    private int dailyChallengeAnteAmount = -1;

    private SelectionViewController selectionViewController;
    /// <summary>
    /// Set only by UpdateDisplay. UpdateStartButton and the click handler both branch on it.
    /// </summary>
    private LevelSelectionType currentType;

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private GameController GameController { get { return Singleton<GameController>.Instance; } }

    public void Init(SelectionViewController selectionViewController)
    {
        this.selectionViewController = selectionViewController;
    }

    /// <summary>
    /// Checks the main selected character skin and ride skin against the recommended stats for
    /// PlayerData.selectedLevelIndex. Only when both pass is the green button shown; otherwise the
    /// red one is.
    /// </summary>
    public void UpdateStartButton()
    {
        if(selectionViewController == null)
        {
            return;
        }
        
        string selectedCharacterIdentifier = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
        string selectedRideIdentifier = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;

        charRecommended = DataSheet.Characters.CheckRecommendedStats(selectedCharacterIdentifier, PlayerData.selectedLevelIndex);
        rideRecommended = DataSheet.Rides.CheckRecommendedStats(selectedRideIdentifier, PlayerData.selectedLevelIndex);
        hasRecommendedStats = charRecommended && rideRecommended;

        // Level types other than Normal, DailyChallenge and Endless are never gated by
        // recommendations. The same goes for any type while the tutorial runs, so these always get
        // the green button.
        if(currentType != LevelSelectionType.Normal && currentType != LevelSelectionType.DailyChallenge && currentType != LevelSelectionType.Endless)
        {
            hasRecommendedStats = true;
        }

        if(Tutorial.IsActive)
        {
            hasRecommendedStats = true;
        }

        // All three buttons are switched off first, then exactly one of green or red is switched
        // on. The gold daily challenge button stays hidden here.
        greenStartButtonGameObject.SetActive(false);
        redStartButtonGameObject.SetActive(false);
        goldDailyChallengeStartButtonGameObject.SetActive(false);
        greenStartButtonGameObject.SetActive(hasRecommendedStats);
        redStartButtonGameObject.SetActive(!hasRecommendedStats);
    }

    private void ShowInstantBuyDiamondsPopup(int nrOfDiamonds)
    {
        if(instantBuyCurrencyPopup != null)
        {
            instantBuyCurrencyPopup.ShowBuyDiamondsPopup(nrOfDiamonds);
        }
    }

    public void UpdateDisplay(LevelSelectionType levelSelectedType, bool forced)
    {
        currentType = levelSelectedType;
        if(selectionViewController != null)
        {
            UpdateStartButton();
        }
        
    }

    /// <summary>
    /// This handler and the next two all start with the recommended-stats check enabled.
    /// </summary>
    public void OnStartLevelButtonVideoClicked()
    {
        OnStartLevelButtonClicked();
    }

    public void OnStartLevelButtonNormalClicked()
    {
        OnStartLevelButtonClicked();
    }

    public void OnStartDailyChallengeWithGoldButtonClicked()
    {
        OnStartLevelButtonClicked();
    }

    /// <summary>
    /// Passing true skips both try-out diversions and goes straight to starting the level.
    /// </summary>
    public void OnStartLevelButtonClicked(bool skipRecommendedStatsCheck = false)
    {
        if(selectionViewController == null)
        {
            return;
        }

        if(!skipRecommendedStatsCheck)
        {
            // While a try-out is active (its identifier is non-empty), the check is skipped, so
            // the player is not sent to another try-out screen.
            skipRecommendedStatsCheck = !string.IsNullOrEmpty(PlayerData.TryOuts.CurrentTryingOutIdentifier);
        }

        if(!skipRecommendedStatsCheck)
        {
            // Forced trying gear after X levels
            int showForcedRecommendedAfterXLevels = DataSheet.Settings.GetInt(Constants.C_SHOW_CHAR_OR_RIDE_TRYOUT_AFTER_X_LEVELS);
            bool shouldShowForcedRecommended = false;
            string recommendedIdentifier = string.Empty;

            // A setting of -1 turns the forced try-out off, and it is also skipped once it has
            // been used today.
            if(showForcedRecommendedAfterXLevels != -1 && !PlayerData.HasUsedForcedTryoutToday)
            {
                string forcedMaleIdentifier = DataSheet.Settings.Get(Constants.C_FORCED_RECOMMENDED_CHAR_OR_RIDE_MALE);
                string forcedFemaleIdentifier = DataSheet.Settings.Get(Constants.C_FORCED_RECOMMENDED_CHAR_OR_RIDE_FEMALE);
                // Both configured identifiers are looked up in both ride and character unlocks,
                // since the configured gear may be either kind. Owning any of them cancels the
                // forced offer.
                bool hasForcedAsRide = PlayerData.RideUnlocks.HasUnlocked(forcedMaleIdentifier) || PlayerData.RideUnlocks.HasUnlocked(forcedFemaleIdentifier);
                bool hasForcedAsCharacter = PlayerData.CharacterUnlocks.HasUnlocked(forcedMaleIdentifier) || PlayerData.CharacterUnlocks.HasUnlocked(forcedFemaleIdentifier);
                var sex = PlayerData.CharacterSkinSelections.GetSelectedSex();

                if(sex == Sex.Male)
                {
                    recommendedIdentifier = forcedMaleIdentifier;
                }
                else
                {
                    recommendedIdentifier = forcedFemaleIdentifier;
                }

                if(!hasForcedAsRide && !hasForcedAsCharacter)
                {
                    // The offer fires on every Nth normal race start, excluding zero. For example,
                    // with a setting of 5, counts 5 and 10 trigger it, while counts 0 and 7 do
                    // not.
                    shouldShowForcedRecommended = PlayerData.NumberOfTimesStartedNormalRace % showForcedRecommendedAfterXLevels == 0 && PlayerData.NumberOfTimesStartedNormalRace != 0;
                }
            }

            if(shouldShowForcedRecommended)
            {
                // The forced path passes true as the last argument, while the recommendation path
                // below passes false.
                if(IdentifierUtil.IsCharacterId(recommendedIdentifier))
                {
                    selectionViewController.ShowTryOutRecommendedCharacter(recommendedIdentifier, PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier, true);
                }
                else
                {
                    selectionViewController.ShowTryOutRecommendedRide(recommendedIdentifier, true);
                }

                return;  // don't start the level yet
            }
            // end Forced trying gear after X levels

            if(!hasRecommendedStats)
            {
                var sex = PlayerData.CharacterSkinSelections.GetSelectedSex();
                string recommendedRideIdentifier = DataSheet.Levels.GetRecommendedRideById(PlayerData.selectedLevelIndex);
                recommendedIdentifier = sex == Sex.Male ? DataSheet.Levels.GetRecommendedMaleCharacterById(PlayerData.selectedLevelIndex) : DataSheet.Levels.GetRecommendedFemaleCharacterById(PlayerData.selectedLevelIndex);

                bool hasRecommendedRide = DataSheet.Rides.HasRide(recommendedRideIdentifier);
                bool hasRecommendedCharacter = DataSheet.Characters.HasCharacter(recommendedIdentifier);

                bool alreadyUnlockedRecommendedRide = PlayerData.RideUnlocks.GetRideById(recommendedRideIdentifier) != null;
                bool alreadyUnlockedRecommendedCharacter = PlayerData.CharacterUnlocks.GetCharacterById(recommendedIdentifier) != null;

                if(!rideRecommended && !alreadyUnlockedRecommendedRide)
                {
                    if(hasRecommendedRide)
                    {
                        selectionViewController.ShowTryOutRecommendedRide(recommendedRideIdentifier, false);
                        return;  // don't start the level yet
                    }
                }

                if(!charRecommended && !alreadyUnlockedRecommendedCharacter)
                {
                    if(hasRecommendedCharacter)
                    {
                        selectionViewController.ShowTryOutRecommendedCharacter(recommendedIdentifier, PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier, false);
                        return;  // don't start the level yet
                    }
                }
            }
        }

        // This guard sits after the try-out diversions, so those screens can still open after a
        // start has been latched.
        if(ignoreButtons)
        {
            return;
        }

        ignoreButtons = true;

        if(currentType != LevelSelectionType.LevelEditorCreate)
        {
            // The counter goes up once per accepted press for every type except LevelEditorCreate,
            // before the mode is started.
            PlayerData.normalFreeStartCounter++;
        }

        switch(currentType)
        {
            case LevelSelectionType.Normal:
                GameController.InitializeNormalGameMode();
                GameController.StartCampaignGameFromMenu();

                break;
            case LevelSelectionType.DailyChallenge:
                GameController.InitializeDailyChallengeGameMode();
                GameController.StartCampaignGameFromMenu();

                break;

            case LevelSelectionType.UserCreated:
                GameController.InitializeUserCreatedGameMode();
                GameController.LoadUserCreatedScene(true, true);

                break;

            // UserCreatedNoAd takes exactly the same path as UserCreated here.
            case LevelSelectionType.UserCreatedNoAd:
                GameController.InitializeUserCreatedGameMode();
                GameController.LoadUserCreatedScene(true, true);

                break;

            // Creating a level opens world selection instead of loading a scene.
            // ShowWorldViewController also clears ignoreButtons so the buttons work again.
            case LevelSelectionType.LevelEditorCreate:
                GameController.InitializeUserCreatedGameMode();
                ShowWorldViewController();

                break;


            case LevelSelectionType.LevelEditorEdit:
                GameController.InitializeUserCreatedGameMode();
                GameController.LoadGameEditorScene(true, true);

                break;
        }
    }

    /// <summary>
    /// Clears ignoreButtons even when the push is skipped. It pushes the world view only if the
    /// navigation controller exists and is not mid-transition. It dereferences
    /// selectionViewController, so Init must already have run.
    /// </summary>
    public void ShowWorldViewController()
    {
        ignoreButtons = false;
        if(selectWorldViewController != null && selectionViewController.NavigationController != null && !selectionViewController.NavigationController.IsInTransition)
        {
            selectWorldViewController.SetValues(SelectWorldType.Menu_Create);
            selectionViewController.NavigationController.PushViewController(selectWorldViewController, ignoreCheck: true);
        }
    }
    
}
