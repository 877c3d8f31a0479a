/*
 * Scene-persistent singleton that owns every datasheet model and exposes each one through a static
 * property. The first read of Instance, or of any model property, instantiates the manager prefab
 * from Resources. Its Awake loads the sheets in two passes: every model in models builds its
 * records, then every model parses them. Records can therefore look up rows of other sheets
 * whatever the list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSheetManager : MonoBehaviour 
{
	private static DataSheetManager instance;
	
	public static bool Exists
	{
		// Goes through Instance, so reading it creates the manager when none exists yet.
		get { return Instance != null; }
	}

	public static DataSheetManager Instance
	{
		get 
		{
			if (instance == null)
			{
				// Unity runs Awake during Instantiate, which sets instance before the getter
				// returns it.
				Instantiate(Resources.Load<DataSheetManager>("DataSheetObjects/DataSheetManager"));
			}

			return instance;
		}
	}

    /// <summary>
    /// Only models in this list are loaded or validated; a model set only in one of the fields
    /// below is never loaded.
    /// </summary>
    public List<BaseDataSheetModel> models;

	//All the datasheets for the game are set in this manager object
	[SerializeField]
	private DailyBonusModel DailyBonusModelInternal;
	public static DailyBonusModel DailyBonusModel
	{
		get { return Instance.DailyBonusModelInternal; }
	}

	[SerializeField]
	private AchievementModel AchievementModelInternal;
	public static AchievementModel AchievementModel
	{
		get { return Instance.AchievementModelInternal; }
	}

	[SerializeField]
	private RewardDataModel RewardDataModelInternal;
	public static RewardDataModel RewardDataModel
	{
		get { return Instance.RewardDataModelInternal; }
	}

	[SerializeField]
	private DailyDistanceChallengeModel DailyDistanceChallengeModelInternal;
	public static DailyDistanceChallengeModel DailyDistanceChallengeModel
	{
		get { return Instance.DailyDistanceChallengeModelInternal; }
	}

	[SerializeField]
	private DailyScoreChallengeModel DailyScoreChallengeModelInternal;
	public static DailyScoreChallengeModel DailyScoreChallengeModel
	{
		get { return Instance.DailyScoreChallengeModelInternal; }
	}

	[SerializeField]
	private SpecialUpgradeModel SpecialUpgradeModelInternal;
	public static SpecialUpgradeModel SpecialUpgradeModel
	{
		get { return Instance.SpecialUpgradeModelInternal; }
	}

	[SerializeField]
	private SpeedUpgradeModel SpeedUpgradeModelInternal;
	public static SpeedUpgradeModel SpeedUpgradeModel
	{
		get { return Instance.SpeedUpgradeModelInternal; }
	}

	[SerializeField]
	private AccelerationUpgradeModel AccelerationUpgradeModelInternal;
	public static AccelerationUpgradeModel AccelerationUpgradeModel
	{
		get { return Instance.AccelerationUpgradeModelInternal; }
	}

	[SerializeField]
	private BalanceUpgradeModel BalanceUpgradeModelInternal;
	public static BalanceUpgradeModel BalanceUpgradeModel
	{
		get { return Instance.BalanceUpgradeModelInternal; }
	}

	[SerializeField]
	private BoostUpgradeModel BoostUpgradeModelInternal;
	public static BoostUpgradeModel BoostUpgradeModel
	{
		get { return Instance.BoostUpgradeModelInternal; }
	}

	[SerializeField]
	private StrengthUpgradeModel StrengthUpgradeModelInternal;
	public static StrengthUpgradeModel StrengthUpgradeModel
	{
		get { return Instance.StrengthUpgradeModelInternal; }
	}

	void Awake()
	{
		if (instance != null)
		{
			// Destroys only this component of the duplicate, not its GameObject.
			Destroy(this);
			return;
		}

		instance = this;

        DontDestroyOnLoad(gameObject);

        for (int i = 0; i < models.Count; i++) 
        {
            models[i].LoadBaseRawData();
        }

        for (int i = 0; i < models.Count; i++) 
        {
            models[i].LoadRawData();    
        }
	}

    /// <summary>
    /// Builds records without parsing them, runs each record's checks on the raw values, then
    /// clears the records. The models stay empty until they are loaded again.
    /// </summary>
    public void ValidateDatasheetValues() 
    {
        for (int i = 0; i < models.Count; i++) 
        {
            models[i].LoadBaseRawData();
        }

        for (int i = 0; i < models.Count; i++) 
        {
            models[i].ValidateValues();    
        }

        for (int i = 0; i < models.Count; i++) 
        {
            models[i].ClearData();    
        }
    }
}
