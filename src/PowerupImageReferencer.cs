/*
 * Holds the powerup sprites on a prefab loaded from shared resources and exposes them through
 * static getters. The first access loads and instantiates the prefab, whose Awake registers it as
 * the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TSGUI;

public class PowerupImageReferencer : MonoBehaviour
{
	public const string REFERENCER_FILENAME = "GUI/Referencers/PowerupImageReferencer";
	public static PowerupImageReferencer prefab;

	private static PowerupImageReferencer instance;

	[SerializeField] Sprite shieldImage = null;
	[SerializeField] Sprite shieldImageUSA = null;
	[SerializeField] Sprite shieldImageTR = null;
	[SerializeField] Sprite coinDoublerImage = null;
	
	
	[SerializeField] Sprite superHeroImage_Girl = null;
	[SerializeField] Sprite superHeroImage_Boy = null;

	#region Getters

	public static PowerupImageReferencer Instance
	{
		get
		{
			if (null == instance)
			{
				var prefab = URResources.Load<PowerupImageReferencer>(ResourceType.SHARED, REFERENCER_FILENAME);
				// The copy's Awake runs inside Instantiate and sets instance, so the return below
				// yields the new copy; this local hides the static prefab field.
				Instantiate(prefab);
			}
			return instance;
		}
	}

	#endregion

	// *** MONOBEHAVIOURS ***

	private void Awake()
	{
		// Any later copy destroys its GameObject, keeping the first as the source of every sprite.
		if (null != instance)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public static Sprite ShieldImage
	{
		get { return Instance.shieldImage; }
	}

	public static Sprite ShieldImageUSA
	{
		get { return Instance.shieldImageUSA; }
	}


	public static Sprite ShieldImageTR
	{
		get { return Instance.shieldImageTR; }
	}

	public static Sprite CoinDoublerImage
	{
		get { return Instance.coinDoublerImage; }
	}

	public static Sprite SuperHeroImage_Girl
	{
		get { return Instance.superHeroImage_Girl; }
	}

	public static Sprite SuperHeroImage_Boy
	{
		get { return Instance.superHeroImage_Boy; }
	}
}
