using System;
using UnityEngine;

/// <summary>
/// Extension class for PowerupType.
/// </summary>
public static class PowerupTypeExtensions
{
    /// <summary>
    /// Powerup title for an PowerupType.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <returns></returns>
    public static string GetPowerupTitleLocalizationKey(this PowerupType type)
    {
        // Turbo has no title key and throws. The same is true of the sprite lookup.
        switch (type)
        {
            case PowerupType.CoinDoubler:
                return "game_powerup_coindoubler_txt";
            case PowerupType.Shield:
                return "game_powerup_shield_txt";
            case PowerupType.SuperHero:
                return "game_powerup_superhero_txt";
            default:
                throw new MissingMemberException(string.Format("Powerup title for PowerupType {0} not found.", type));
        }
    }

    /// <summary>
    /// Powerup sprite for an PowerupType.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <returns></returns>
    public static Sprite GetPowerupSprite(this PowerupType type)
    {
        switch (type)
        {
            case PowerupType.CoinDoubler:

                return PowerupImageReferencer.CoinDoublerImage;
            case PowerupType.Shield:

                // The Shield picture depends on the build's game type. Any type other than
                // Original or ThrillRush gets the USA image.
                if (Constants.GAME_TYPE == GameType.Original) return PowerupImageReferencer.ShieldImage;

                if (Constants.GAME_TYPE == GameType.ThrillRush) return PowerupImageReferencer.ShieldImageTR;

                return PowerupImageReferencer.ShieldImageUSA;
            case PowerupType.SuperHero:
                // The SuperHero picture follows the selected character sex. Every value other than
                // Male gets the girl image.
                if (GameController.PlayerData.CharacterSkinSelections.GetSelectedSex() == Sex.Male) return PowerupImageReferencer.SuperHeroImage_Boy;
                return PowerupImageReferencer.SuperHeroImage_Girl;
            default:
                throw new MissingMemberException(string.Format("Powerup image for PowerupType {0} not found.", type));
        }
    }

    /// <summary>
    /// IAP identifier for PowerupType
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string IAPIdentifier(this PowerupType type)
    {
        switch (type)
        {
            case PowerupType.CoinDoubler:
            case PowerupType.Shield:
            case PowerupType.Turbo:

                // Null signals that there is no real-money purchase. Callers test it with
                // string.IsNullOrEmpty.
                return null;

            case PowerupType.SuperHero:

                // The product id is read from the SuperHero skin ride entry in the data sheet.
                return GameController.DataSheet.Rides.GetRideByIdentifier("RI_SuperheroMan_Skin01").iap;

            default:

                throw new MissingMemberException(string.Format("IAP Identifier for PowerupType {0} not found.", type));
        }
    }

    /// <summary>
    /// Checks if the player has any free trial uses left for the PowerupType.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool HasTrialUsesLeft(this PowerupType type)
    {
        switch (type)
        {
            case PowerupType.SuperHero:

                return GameController.PlayerData.PlayerSuperHeroPowerupSelection.AllowSelectSuperHero();

            default:

                // Types other than SuperHero always count as having trial uses, so the ad or
                // diamond option is always reachable for them.
                return true;
        }
    }

    /// <summary>
    /// Checks if the player has any powerups left for the PowerupType.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool IsFree(this PowerupType type)
    {
        bool isFree = false;

        // Reads the inventory before switching on the type. This assumes GetById returns an entry
        // for every type.
        var inventory = GameController.PlayerData.Powerups.GetById(type.GetIdentifier());

        switch (type)
        {
            case PowerupType.SuperHero:

                // SuperHero is free either with stock or with the skin permanently unlocked. The
                // unlock never consumes stock.
                isFree = inventory.powerupAmount > 0 || GameController.PlayerData.RideUnlocks.HasUnlocked("RI_SuperheroMan_Skin01");
                break;

            case PowerupType.Shield:
            case PowerupType.CoinDoubler:
            case PowerupType.Turbo:

                isFree = inventory.powerupAmount > 0;
                break;
        }

        // Any type not listed in the switch falls through as not free.
        return isFree;
    }
}
