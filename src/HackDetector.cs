/*
 * Logs an error for each kind of detected cheating, with no other reaction.
 */
using UnityEngine;

public class HackDetector : MonoBehaviour
{
	public void ObscuredCheatingDetected()
	{
        Debug.LogError("CHEATER: ObscuredCheatingDetected");
	}

	public void SpeedHackDetected()
	{
		Debug.LogError("CHEATER: SpeedHackDetected");
	}
}
