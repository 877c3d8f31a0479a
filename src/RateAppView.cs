// The rate-this-app prompt's store link: opens this game's page in the platform's store (the main menu also
// sends players there to update the app).
using UnityEngine;

public static class RateAppView
{
    public static void OpenAppStore()
    {
        Application.OpenURL(CrossGameType.None.GetGameLink());
    }
}
