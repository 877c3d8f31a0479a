/*
 * Hands out Unity yield instructions for coroutines, reusing one shared instance for end-of-frame,
 * for fixed-update and for each distinct seconds value, and can start a coroutine on a newly
 * created carrier GameObject. Int and float durations use separate caches, so 2 and 2f each get
 * their own entry. Realtime waits are built anew on every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineUtil
{
	//Cached wait types!
	private static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
	private static WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
	/// <summary>
	/// Filled lazily: the first request for a duration creates and stores its wait, and later
	/// requests return that same object.
	/// </summary>
	private static Dictionary<int, WaitForSeconds> WaitForSecondsICache = new Dictionary<int, WaitForSeconds>();
	private static Dictionary<float, WaitForSeconds> WaitForSecondsFCache = new Dictionary<float, WaitForSeconds>();

	public static WaitForEndOfFrame WaitForEndOfFrame => endOfFrame;
	public static WaitForFixedUpdate WaitForFixedUpdate => fixedUpdate;
	public static WaitForSeconds WaitForSeconds(int seconds)
	{
		if (!WaitForSecondsICache.ContainsKey(seconds))
		{
			WaitForSeconds wait = new WaitForSeconds(seconds);
			WaitForSecondsICache.Add(seconds, wait);
			return wait;
		}
		else
		{
			return WaitForSecondsICache[seconds];
		}
	}

	public static WaitForSeconds WaitForSeconds(float seconds)
	{
		if (!WaitForSecondsFCache.ContainsKey(seconds))
		{
			WaitForSeconds wait = new WaitForSeconds(seconds);
			WaitForSecondsFCache.Add(seconds, wait);
			return wait;
		}
		else
		{
			return WaitForSecondsFCache[seconds];
		}
	}

	public static WaitForSecondsRealtime WaitForSecondsRealtime(int seconds)
	{
		return new WaitForSecondsRealtime(seconds);
	}

	public static WaitForSecondsRealtime WaitForSecondsRealtime(float seconds)
	{
		return new WaitForSecondsRealtime(seconds);
	}

	public static Carrier StartRoutineOnCarrier(IEnumerator routine, string carrierName = null)
	{
		// The carrier is not destroyed here; the caller gets it back and owns its lifetime.
		Carrier carrier = new GameObject(carrierName == null ? "RoutineCarrier - " + routine.ToString() : carrierName).AddComponent<Carrier>();
		carrier.StartCoroutine(routine);
		return carrier;
	}

	public class Carrier : MonoBehaviour
	{
	}
}
