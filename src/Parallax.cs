// The game's menu parallax layer: while Active (the menus switch it on when their screen shows), it moves with the
// main camera by Factor of the camera's own movement, so far layers lag behind near ones.
using UnityEngine;

public class Parallax : MonoBehaviour
{
	public static bool Active;

	public float Factor = 0.5f;

	private Transform followed;
	private Vector3 followedStart, start;

	private void LateUpdate()
	{
		Camera camera = Camera.main;
		if (!Active || camera == null)
			return;
		if (followed != camera.transform)
		{
			followed = camera.transform;
			followedStart = followed.position;
			start = transform.position;
		}
		transform.position = start + (followed.position - followedStart) * Factor;
	}
}
