// The game's main-menu backdrop (on the CharacterRideInMenu container): shows the normal background or the
// second world's one behind the ride and character being viewed.
using UnityEngine;

public class MainMenuBackgroundCamera : MonoBehaviour
{
	[SerializeField]
	private GameObject normalBackground;
	[SerializeField]
	private GameObject world2Background;

	public void FadeToNormalBackground()
	{
		Show(normalBackground, world2Background);
	}

	public void FadeToWorld2Background()
	{
		Show(world2Background, normalBackground);
	}

	private static void Show(GameObject shown, GameObject hidden)
	{
		hidden.SetActive(false);
		shown.SetActive(true);
	}
}
