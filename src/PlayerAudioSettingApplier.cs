// Applies the player's saved music and sound effect volumes (PlayerData.musicVolume, sfxVolume) to the audio
// categories of the AudioController.
public static class PlayerAudioSettingApplier
{
    private const string MusicCategory = "Music";
    private const string SfxCategory = "SFX";

    public static void UpdateAudioVolume()
    {
        PlayerData playerData = GameController.PlayerData;
        if (playerData == null)
        {
            return;
        }
        AudioController.SetCategoryVolume(MusicCategory, playerData.musicVolume);
        AudioController.SetCategoryVolume(SfxCategory, playerData.sfxVolume);
    }
}
