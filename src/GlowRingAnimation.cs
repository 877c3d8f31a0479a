/*
 * Shows and hides a glowing ring by tweening a 0..1 Animation value that scales the mesh and
 * toggles its renderer, while starting or stopping the attached particle system. Setting Visible
 * restarts the Animate coroutine from the current value toward 1 or 0, passing RevealSpeed or
 * HideSpeed as the duration in seconds.
 */
using System.Collections;
using UnityEngine;

public class GlowRingAnimation : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem ParticleSystem;

	[SerializeField]
	private float RevealSpeed;

	[SerializeField]
	private float HideSpeed;

	[SerializeField]
	private MeshRenderer meshRenderer;

	private bool _Visible;

	private float _Animation;

	private Coroutine ActiveAnimation;

	public bool Visible
	{
		get
		{
			return _Visible;
		}
		set
		{
			if (_Visible == value)
			{
				return;
			}
			_Visible = value;
			// On an inactive object no tween runs, so Animation keeps its old value and only the
			// flag and the particles change.
			if (gameObject.activeInHierarchy)
			{
				if (ActiveAnimation != null)
				{
					StopCoroutine(ActiveAnimation);
				}
				ActiveAnimation = StartCoroutine(Animate(_Animation, (!_Visible) ? 0f : 1f, (!_Visible) ? HideSpeed : RevealSpeed));
			}
			if (_Visible)
			{
				ParticleSystem.Play(false);
			}
			else
			{
				ParticleSystem.Stop();
			}
		}
	}

	public float Animation
	{
		get
		{
			return _Animation;
		}
		set
		{
			_Animation = value;
			if (!meshRenderer)
			{
				return;
			}
			// Zero hides the ring, which also keeps 1/scale from dividing by zero.
			meshRenderer.enabled = _Animation != 0f;
			if (meshRenderer.enabled)
			{
				// This is an ease-out. At 0.5, scale is 0.75, so localScale becomes (0.75, 1.33,
				// 0.75).
				float scale = 1f - Mathf.Pow(1f - _Animation, 2f);
				transform.localScale = new Vector3(scale, 1f / scale, scale);
			}
		}
	}

	private void Awake()
	{
		if (meshRenderer == null)
		{
			meshRenderer = GetComponent<MeshRenderer>();
		}
	}

	private IEnumerator Animate(float start, float end, float duration)
	{
		float startTime = Time.time;
		float normTime = 0f;
		do
		{
			// A duration of zero or less jumps straight to the end value in one frame.
			if (duration > 0f)
			{
				normTime = Mathf.Min((Time.time - startTime) / duration, 1f);
			}
			else
			{
				normTime = 1f;
			}
			Animation = Mathf.Lerp(start, end, normTime);
			yield return null;
		}
		while (normTime != 1f);
	}
}
