// The player's chosen character or ride skin (PlayerData.CharacterSkinSelections / RideSkinSelections).
using System;

[Serializable]
public class PlayerSkinSelectionModel
{
    public PlayerSkinSelection mainSelectedSkin = new PlayerSkinSelection();

    public void SelectSkin(string identifier)
    {
        mainSelectedSkin.identifier = identifier;

        // The first character the player picks decides the starter pack's sex.
        PlayerData playerData = GameController.PlayerData;
        if (playerData != null && playerData.FirstChosenCharacterSex == Sex.Unknown && IdentifierUtil.IsCharacterId(identifier))
        {
            playerData.FirstChosenCharacterSex = SexOf(identifier);
        }
    }

    public bool HasSelectedIdentifier(string identifier)
    {
        return (string)mainSelectedSkin.identifier == identifier;
    }

    public Sex GetSelectedSex()
    {
        return SexOf(mainSelectedSkin.identifier);
    }

    private static Sex SexOf(string characterIdentifier)
    {
        DataCharacter character = GameController.DataSheet.Characters.GetCharacterByIdentifier(characterIdentifier);
        return character != null ? character.sex : Sex.Unknown;
    }
}
