// The game's spinning part (wheels, rotors): turns its transform RPS times a second about Axis, updated through
// UpdatableManager.
using UnityEngine;

public class SpitRoast_02 : UpdatableMonoBehaviour
{
	public Vector3 Axis = Vector3.right;

	/// <summary>
	/// Revolutions per second; negative turns the other way.
	/// </summary>
	public float RPS;

	public Space Space = Space.Self;

	public override void OnUpdate(float deltaTime)
	{
		transform.Rotate(Axis, RPS * 360f * deltaTime, Space);
	}
}
