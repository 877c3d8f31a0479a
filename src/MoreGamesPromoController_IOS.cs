/*
 * Deactivates its object whenever it is enabled, and the no-ads branch ends the same way.
 */
using UnityEngine;

public class MoreGamesPromoController_IOS : MonoBehaviour
{
    private void OnEnable()
    {
        if (SpilHelper.UserHasNoAdsSetting())
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(false);
    }
}
