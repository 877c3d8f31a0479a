/// <summary>
/// Converts VIP versions to and from stored integers and decides level unlocks per version. Only 0
/// and 1 map to named versions; any other int gives UNKNOWN, and UNKNOWN or any other version
/// converts to -1. Only IAP_RIDES_AND_WORLDS can unlock a level: it reads the comma-separated
/// "vip_level_unlocks" setting, skips entries that are not integers, and returns true when one
/// equals the level id.
/// </summary>
public static class VIPVersionHelper
{
    public static VIPVersion IntToVIPVersion(int versionInt)
    {
        if (versionInt == 0) return VIPVersion.ALL_RIDES_CHARACTERS;
        if (versionInt == 1) return VIPVersion.IAP_RIDES_AND_WORLDS;

        return VIPVersion.UNKNOWN;
    }


    public static int VIPVersionToInt(VIPVersion version)
    {
        switch (version)
        {
            case VIPVersion.ALL_RIDES_CHARACTERS:
                return 0;
            case VIPVersion.IAP_RIDES_AND_WORLDS:
                return 1;
            default:
                return -1;
        }
    }


    public static bool IsLevelUnlockedForVIPVersion(this VIPVersion vip, DataLevel level)
    {
        switch (vip)
        {
            case VIPVersion.IAP_RIDES_AND_WORLDS:

                string[] levelIds = DataSettingsModel.SeparateStringByComma(GameController.DataSheet.Settings.Get("vip_level_unlocks"));

                for (int i = 0; i < levelIds.Length; i++)
                {
                    int value = 0;
                    if (int.TryParse(levelIds[i], out value))
                    {
                        if (value == level.id)
                            return true;
                    }
                }

                return false;

            default:
                return false;
        }
    }
}
