// The game's main race camera: marks the camera that films the rider (found by the screenshot mode).
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainCamera : MonoBehaviour
{
	private Camera cachedCamera;

	public Camera Camera
	{
		get { return cachedCamera != null ? cachedCamera : (cachedCamera = GetComponent<Camera>()); }
	}
}
