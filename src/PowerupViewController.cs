// The powerup choice before a race (its tiles are PowerupContainers). Continuing, or Back, closes it and hands
// over to the caller's callback, which goes on with the race.
using System;
using TSGUI;

public class PowerupViewController : TSViewController
{
    public Action onPowerupSelectedCallback;

    // The continue button; the callback runs once.
    public void OnContinueButtonClick()
    {
        if (IsInTransition)
        {
            return;
        }
        Action callback = onPowerupSelectedCallback;
        onPowerupSelectedCallback = null;
        NavigationController.PopViewController(true);
        if (callback != null)
        {
            callback();
        }
    }

    public override void Back()
    {
        OnContinueButtonClick();
    }
}
