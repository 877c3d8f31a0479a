/*
 * Loads the scene named in Scene when PerformReset is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetGame : MonoBehaviour
{

	public string Scene;

	// normal functions
	public void PerformReset()
	{
        SceneManager.LoadScene(Scene);
	}
}
