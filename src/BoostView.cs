/*
 * Base for boost screen views. It gives subclasses shared access to player data, the parsed data
 * sheet and the resource loader, and it tracks whether the view is showing. ShowRoutine waits one
 * frame, then marks the view shown and plays the in effects. Hide clears the flag and plays the
 * out effects, while DisableGameObject clears it and deactivates the object with no effects.
 * ShowRoutine and Hide check the flag first, so repeated calls do not replay effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public abstract class BoostView : MonoBehaviour
{
	[Serializable]
	protected class StatUpgradeDescription
	{
		public GameObject container;

		public Text textTitle;

		public Text textCurrentValue;

		public Text textAddedValue;

		public void SetTitle(string newTitle)
		{
			if (container != null)
			{
				// An empty or null title hides the whole row.
				container.SetActive(!string.IsNullOrEmpty(newTitle));
			}
			if (textTitle != null)
			{
				textTitle.text = newTitle;
			}
		}

		public void SetValues(float currentValue, float newValue)
		{
			// The shown gain is the difference between the two values: current 5 and new 7 give
			// "5" and "+2". Equal values leave the added text empty.
			float addedValue = newValue - currentValue;
			if (textCurrentValue != null)
			{
				textCurrentValue.text = currentValue.ToString();
			}
			if (textAddedValue != null)
			{
				if (addedValue != 0f)
				{
					textAddedValue.text = "+" + addedValue.ToString();
				}
				else
				{
					textAddedValue.text = string.Empty;
				}
			}
		}
	}

	[SerializeField]
	protected List<TSEffectsGroup> inEffects;

	[SerializeField]
	protected List<TSEffectsGroup> outEffects;

	protected PlayerData PlayerData
	{
		get
		{
			return GameController.PlayerData;
		}
	}

	protected ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	protected ResourceLoader ResourceLoader
	{
		get
		{
			return Singleton<ResourceLoader>.Instance;
		}
	}

	public bool IsShowing { get; protected set; }

	protected virtual IEnumerator ShowRoutine()
	{
		if (!IsShowing)
		{
			yield return null;
			IsShowing = true;
			for (int i = 0; i < inEffects.Count; i++)
			{
				inEffects[i].Play(true);
			}
		}
	}

	public virtual void Hide()
	{
		if (IsShowing)
		{
			IsShowing = false;
			for (int i = 0; i < outEffects.Count; i++)
			{
				outEffects[i].Play(true);
			}
		}
	}

	public void DisableGameObject()
	{
		IsShowing = false;
		gameObject.SetActive(false);
	}
}
