/*
 * Holds back scene initialization until the menu player shows the saved character and ride. Start
 * registers with the scene initializer. Update then moves one step per frame. Once the data sheet,
 * player data and a selected character skin exist, it finishes the current tryout, then
 * initializes the player from the selected skin ids. It then waits until the player is fully
 * initialized or 4 seconds pass, and calls Complete. The static flag lets other code see whether
 * this is still pending.
 */
using UnityEngine;

public class MenuCharacterRideInitialization : MonoBehaviour
{
    private const string MenuCharacterRideInitializationIdentifier = "MenuCharacterRideInitialization";

    [SerializeField]
    private SceneInitializer sceneInitializer;
    [SerializeField]
    private Player playerInstance;

    /// <summary>
    /// These two flags order the steps, so the tryout ends on an earlier frame than InitByIds.
    /// </summary>
    private bool didFinishTryout = false;
    private bool isWaitingForPlayerInit = false;
    private float waitForPlayerInitTimeLeft = 4;

    public ParsedDataSheet DataSheet
    {
        get { return GameController.DataSheet; }
    }
    public PlayerData PlayerData
    {
        get { return GameController.PlayerData; }
    }

    public static bool IsWaitingForCompletion { get; private set; }

    private void Start()
    {
        // Registration happens only after the splash screens, but the flag below is set either
        // way, so Update still runs.
        if (SplashScreenShower.IsDoneWithSplashScreens)
            sceneInitializer.WaitForCompletion(MenuCharacterRideInitializationIdentifier);

        IsWaitingForCompletion = true;
    }

    private void Update()
    {
        if (!IsWaitingForCompletion)
            return;

        // Returns every frame until both the sheet and the player data exist.
        if (DataSheet == null || PlayerData == null)
            return;

        if (PlayerData.CharacterSkinSelections.mainSelectedSkin == null
            || string.IsNullOrEmpty(PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier))
            return;

        if (!didFinishTryout)
        {
            PlayerData.TryOuts.FinishCurrentTryOut();
            didFinishTryout = true;
        }
        else if (!isWaitingForPlayerInit)
        {
            string characterId = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
            string rideId = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;

            playerInstance.InitByIds(characterId, rideId);

            isWaitingForPlayerInit = true;
        }
        else if (playerInstance == null || playerInstance.IsFullyInitialized)
        {
            Complete();
        }
        else // Wait for the fully initialized state...
        {
            // Timeout fallback: at 60 fps this is about 240 frames after InitByIds.
            waitForPlayerInitTimeLeft -= Time.deltaTime;
            if (waitForPlayerInitTimeLeft <= 0)
                Complete();
        }
    }

    private void Complete()
    {
        IsWaitingForCompletion = false;
        sceneInitializer.Complete(MenuCharacterRideInitializationIdentifier);
    }

    /// <summary>
    /// Destroying the object before it finishes still releases the scene initializer and clears the
    /// static flag.
    /// </summary>
    private void OnDestroy()
    {
        Complete();
    }
}
