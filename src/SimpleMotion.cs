/*
 * Moves and spins its transform every update at constant rates, using caches refreshed by the two
 * property setters so that OnUpdate skips work when a rate is zero. Awake copies the serialized
 * values through those setters, and Reset stops all motion and restores a given local pose.
 */
using UnityEngine;

public class SimpleMotion : UpdatableMonoBehaviour
{
	[SerializeField]
	private Vector3 Velocity = Vector3.zero;

	[SerializeField]
	private Vector3 angularVelocity;

	private Vector3 _cachedVelocity;

	private bool _cachedIsVelocityZero;

	private float angularVelocityMagnitudeDeg;

	private Transform _transform;

	public Vector3 velocity
	{
		get
		{
			return _cachedVelocity;
		}
		set
		{
			_cachedVelocity = value;
			_cachedIsVelocityZero = _cachedVelocity == Vector3.zero;
		}
	}

	public Vector3 AngularVelocity
	{
		get
		{
			return angularVelocity;
		}
		set
		{
			angularVelocity = value;
			// Rotate takes degrees, so the radian magnitude is converted; for example (0, 3.14, 0)
			// gives about 180 degrees per second about that axis.
			angularVelocityMagnitudeDeg = angularVelocity.magnitude * Mathf.Rad2Deg;
		}
	}

	private void Awake()
	{
		velocity = Velocity;
		_transform = transform;
		AngularVelocity = angularVelocity;
	}

	public override void OnUpdate(float deltaTime)
	{
		if (_transform != null)
		{
			if (!_cachedIsVelocityZero)
			{
				_transform.localPosition += _cachedVelocity * deltaTime;
			}
			if (angularVelocityMagnitudeDeg != 0f)
			{
				_transform.Rotate(AngularVelocity, angularVelocityMagnitudeDeg * deltaTime, Space.Self);
			}
		}
	}

	public void Reset(Vector3 pos, Quaternion rot)
	{
		if (_transform != null)
		{
			velocity = Vector3.zero;
			AngularVelocity = Vector3.zero;
			_transform.localPosition = pos;
			_transform.localRotation = rot;
		}
	}
}
