using UnityEngine;

public class PlayerStatsEnablerFromGUI : MonoBehaviour
{
    /// <summary>
    /// The flags are only ever set to true here, never reset.
    /// </summary>
    void Start()
    {
        //If it's the first time playing (plug and play) allow the screen transition OR
        //If coming from the title screen allow the transition play
        if (!LoadSceneLoader.IsLoadingFromOtherScene && !TSSceneManager.IsActiveScene("LaunchScene"))
        {
            MainMenuViewController.CanShowDailyLogin = true;
            PlayerStatsViewController.CanPlayTransition = true;
        }
    }
}
