/// <summary>
/// Gates superhero selection: always allowed once the ride skin is unlocked, otherwise only while
/// the static in-memory count raised by OnSuperHeroSelect stays below the superhero_free_trials
/// setting.
/// </summary>
public static class SuperHeroPowerupSelectionData
{
    private static int timesSelected;

    public static bool AllowSelectSuperHero()
    {
        if (GameController.PlayerData.RideUnlocks.HasUnlocked("RI_SuperheroMan_Skin01"))
        {
            return true;
        }

        if (timesSelected >= GameController.DataSheet.Settings.GetInt("superhero_free_trials"))
        {
            return false;
        }

        return true;
    }

    public static void OnSuperHeroSelect()
    {
        timesSelected++;
    }
}
