/*
 * Calls Init on every non-null effects group in its list and holds an optional scene initializer
 * open until then: Awake registers a wait under a fixed identifier, and Start completes it one
 * frame after the Init calls.
 */
using System.Collections;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;

public class EffectsgroupLoader : MonoBehaviour
{
	[SerializeField]
	private List<TSEffectsGroup> effectGroups = new List<TSEffectsGroup>();

	[SerializeField]
	private SceneInitializer sceneInitializer;

	/// <summary>
	/// The wait and the completion must use this same key.
	/// </summary>
	private const string C_sceneInitializerIdentifier = "EffectsgroupLoader";

	private void Awake()
	{
		if (sceneInitializer != null)
		{
			sceneInitializer.WaitForCompletion(C_sceneInitializerIdentifier);
		}
	}

	private IEnumerator Start()
	{
		int nrOfEffectGroups = effectGroups.Count;
		for (int i = 0; i < nrOfEffectGroups; i++)
		{
			TSEffectsGroup effectsGroup = effectGroups[i];
			if (effectsGroup != null)
			{
				effectsGroup.Init();
			}
		}
		yield return null;
		if (sceneInitializer != null)
		{
			sceneInitializer.Complete(C_sceneInitializerIdentifier);
		}
	}
}
