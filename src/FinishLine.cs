// The game's finish line: the last checkpoint of a track; reaching it ends the race as finished.
using UnityEngine;

public class FinishLine : CheckPoint
{
	public override void OnTriggerEnter(Collider other)
	{
		SingleSceneSingleton<LevelManager>.Instance.StopGame(GameState.Finished);
	}
}
