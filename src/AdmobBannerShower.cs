/*
 * Finds where a UI RectTransform sits on screen in pixels, with the origin at the top-left. When
 * the component is enabled, it converts that position to density-independent units by dividing by
 * screenDIP and flooring. The helper reads the rect's world corners and maps them to screen pixels
 * according to the render mode of the parent canvas.
 */
using UnityEngine;

public class AdmobBannerShower : MonoBehaviour {
	
	[SerializeField]
	private RectTransform bannerLocation;
	[SerializeField]
	private string bannerID;

	private float screenDIP; // dp (density-independent pixel) / px

	public void Awake()
	{
	}
	void OnEnable()
	{
		Rect bannerPixelRect = RectTransformSizetoPixelSize(bannerLocation);

		int posX = Mathf.FloorToInt(bannerPixelRect.x / screenDIP);
		int posY = Mathf.FloorToInt(bannerPixelRect.y / screenDIP);
	}
	void OnDisable()
	{
	}

	static Rect RectTransformSizetoPixelSize(RectTransform referenceRectTransform)
	{
		Vector3[] corners = new Vector3[4];
		referenceRectTransform.GetWorldCorners (corners);

		Vector3 bottomLeft  = corners[0];
		Vector3 topLeft = corners[1];
		Vector3 topRight = corners[2];
		Vector3 bottomRight  = corners[3];

		Canvas referenceCanvas = referenceRectTransform.GetComponentInParent<Canvas> ();
		
		RenderMode renderMode = referenceCanvas.renderMode;

		// Overlay canvases already have their world corners in screen pixels, so those corners are
		// used as read. ScreenSpaceCamera falls through to WorldSpace, and both use the camera
		// projection below.
		switch (renderMode) {

			case RenderMode.ScreenSpaceOverlay:
			// Get the corner by the screen size base.
			break;

			case RenderMode.ScreenSpaceCamera:

			case RenderMode.WorldSpace: // World space GUI don't usually get used.

			Camera renderCamera = referenceCanvas.worldCamera;
			// With no camera, the corners stay in world units and are treated as if they were
			// overlay pixels.
			if (renderCamera == null) {

				Debug.LogError ("You need a render camera \n                        or event camera to use RectTransform to determine correct \n                        frame for UniWebView.");
                Debug.Log ("No camera found. Fall back to ScreenSpaceOverlay mode.");
			} else {

				bottomLeft = renderCamera.WorldToScreenPoint(bottomLeft);
				topLeft = renderCamera.WorldToScreenPoint(topLeft);
				topRight = renderCamera.WorldToScreenPoint(topRight);
				bottomRight = renderCamera.WorldToScreenPoint(bottomRight);
			}
			break;
		}

		var x = topLeft.x;
		// Screen points grow upward, so y is flipped to a top-left origin: with Screen.height
		// 1920, topLeft (100, 1800) and bottomRight (980, 1650) give Rect(100, 120, 880, 150).
		var y = Screen.height - topLeft.y;
		var width = bottomRight.x - topLeft.x;
		var height = topLeft.y - bottomRight.y;

		return new Rect(x, y, width, height);
	}
}
