/*
 * Sizes a GUI orthographic camera so one world unit equals one screen pixel of the main camera,
 * and turns the main camera off while a scene loads.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
	[SerializeField]
	// Gui camera.
	private new Camera camera = null;
	
	private Rect rect;
	private Camera cachedMaincamera;

	private void OnEnable()
	{
		cachedMaincamera = Camera.main;
	}

	void Update ()
	{
		if (camera == null || cachedMaincamera == null)
			return;
		
		cachedMaincamera.enabled = !LoadSceneLoader.IsLoading;
		
		// Skips the work unless the main camera's pixel rect has changed.
		if (rect == cachedMaincamera.pixelRect)
			return;
		
		// Doesn't exist yet
		if (cachedMaincamera.pixelRect.height == 0 || cachedMaincamera.pixelRect.width == 0)
			return;
		
		rect = cachedMaincamera.pixelRect;
		
		// Set gui camera:
		camera.orthographicSize = rect.height * 0.5f;
		Vector3 pos = camera.transform.position;
		pos.x = rect.width * 0.5f;
		pos.y = rect.height * 0.5f;
		camera.transform.position = pos;
	}
}
