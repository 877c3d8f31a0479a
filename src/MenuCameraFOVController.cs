/*
 * Holds inspector-assigned references to a Camera and a Player, with no behaviour.
 */
using UnityEngine;

public class MenuCameraFOVController : MonoBehaviour
{
	[SerializeField]
	private Camera menuCamera;

	[SerializeField]
	private Player menuPlayer;
}
