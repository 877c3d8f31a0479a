// The player's try-outs (PlayerData.TryOuts): each ride or character can be tried once for a race; the
// selection it replaced comes back when the try-out ends.
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerTryOutModel
{
    public List<PlayerTryOutData> data = new List<PlayerTryOutData>();
    public string CurrentTryingOutIdentifier = string.Empty;
    public string LatestTryingOutIdentifier = string.Empty;
    public bool IsComingBackFromTryoutSession;
    public string identifierBeforeTryOut = string.Empty;

    public bool DidTryOutId(string identifier)
    {
        return data.Exists(t => (string)t.identifier == identifier);
    }

    // A ride from a pack counts as a try-out of the whole pack.
    public bool DidTryOutPackFromRideId(string rideIdentifier)
    {
        var rides = GameController.DataSheet.Rides;
        int packId = rides.GetRidePackId(rideIdentifier);
        if (packId == -1) { return false; }
        return data.Exists(t => IdentifierUtil.IsRideId(t.identifier) && rides.GetRidePackId(t.identifier) == packId);
    }

    public bool TryOutIdentifier(string currentIdentifier, string tryOutIdentifier)
    {
        if (string.IsNullOrEmpty(tryOutIdentifier) || DidTryOutId(tryOutIdentifier) || !string.IsNullOrEmpty(CurrentTryingOutIdentifier))
        {
            return false;
        }

        data.Add(new PlayerTryOutData(tryOutIdentifier));
        identifierBeforeTryOut = currentIdentifier;
        CurrentTryingOutIdentifier = tryOutIdentifier;
        LatestTryingOutIdentifier = tryOutIdentifier;
        return true;
    }

    // Gives back the selection from before the try-out, unless the player has since unlocked the tried item.
    public void FinishCurrentTryOut()
    {
        if (string.IsNullOrEmpty(CurrentTryingOutIdentifier)) { return; }

        PlayerData playerData = GameController.PlayerData;
        bool isCharacter = IdentifierUtil.IsCharacterId(CurrentTryingOutIdentifier);
        bool owned = isCharacter ? playerData.CharacterUnlocks.HasUnlocked(CurrentTryingOutIdentifier) : playerData.RideUnlocks.HasUnlocked(CurrentTryingOutIdentifier);
        if (!owned && !string.IsNullOrEmpty(identifierBeforeTryOut))
        {
            (isCharacter ? playerData.CharacterSkinSelections : playerData.RideSkinSelections).SelectSkin(identifierBeforeTryOut);
        }

        CurrentTryingOutIdentifier = string.Empty;
        identifierBeforeTryOut = string.Empty;
        IsComingBackFromTryoutSession = true;
    }
}
