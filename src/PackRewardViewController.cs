/*
 * Fills the pack title and its contents lines for a pack that has already been rewarded, reusing
 * the multiple-rewards view for everything else.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

using ExtensionMethods;

public class PackRewardViewController : MultipleRewardsViewController
{
    [SerializeField]
    private Text textPackTitle;

    [SerializeField]
    private PackContentsDoubleLine ridesContainer;

    #region Data Setters
    public void SetData(DataIAPPack rewardedPack)
    {
        ridesContainer.SetData(new PackContentsLineData(rewardedPack, true));
        textPackTitle.text = TSLocalization.GetTranslation(rewardedPack.titleKey, true);
    }
    #endregion
}
