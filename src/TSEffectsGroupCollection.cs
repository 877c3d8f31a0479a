/*
 * Passes play and reset calls on to each TSGUI.TSEffectsGroup in the serialized list, in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TSEffectsGroupCollection : MonoBehaviour
{
    [SerializeField]
    private List<TSGUI.TSEffectsGroup> effectGroups = new List<TSGUI.TSEffectsGroup>();

    /// <summary>
    /// The forward flag goes unchanged to every group's Play.
    /// </summary>
    public void PlayAllEffects(bool forward)
    {
        for(int i = 0; i < effectGroups.Count; i++)
        {
            TSGUI.TSEffectsGroup groupEffect = effectGroups[i];
            // Null entries, such as unassigned slots in the serialized list, are skipped instead
            // of throwing.
            if(groupEffect == null)
            {
                continue;
            }

            groupEffect.Play(forward);
        }
    }

    public void ResetAllEffects()
    {
        for (int i = 0; i < effectGroups.Count; i++)
        {
            TSGUI.TSEffectsGroup groupEffect = effectGroups[i];
            if (groupEffect == null)
            {
                continue;
            }

            groupEffect.ResetTweensManual();
        }
    }
}
