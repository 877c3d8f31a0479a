/*
 * A Singleton-derived component whose per-frame Update method has an empty body.
 */
using UnityEngine;

public class MakeScreenShot : Singleton<MakeScreenShot>
{
	private void Update()
	{
	}
}
