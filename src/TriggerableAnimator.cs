using UnityEngine;

public class TriggerableAnimator : Triggerable
{
	[SerializeField] private Animator animator;

	[SerializeField] private bool shouldRestartOnTrigger;

	[SerializeField] private int animatorStateNameHash;

	float originalSpeed;

	/// <summary>
	/// Runs in the editor when the component is added or reset; falls back to the parent's children
	/// when none are found below and there is a parent.
	/// </summary>
	private void Reset()
	{
		animator = GetComponentInChildren<Animator>();
		if( animator == null && transform.parent != null )
		{
			animator = transform.parent.GetComponentInChildren<Animator>();
		}

		if( animator != null )
		{
			shouldRestartOnTrigger = false;
			animatorStateNameHash = animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
			Duration = animator.GetCurrentAnimatorStateInfo( 0 ).length;
		}
	}

	public override void Start()
	{
		base.Start();

		// A zero or negative speed at start is treated as paused, so resuming uses 1 instead.
		originalSpeed = animator.speed > 0 ? animator.speed : 1f;

		// Duration and state hash of zero mean unset, so they take the current layer-0 state.
		if( Duration == 0 )
		{
			Duration = animator.GetCurrentAnimatorStateInfo( 0 ).length;
		}

		if( animatorStateNameHash == 0 )
		{
			animatorStateNameHash = animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
		}

		if (!AlwaysOn)
		{
			OnStop();
		}
	}

	public override void OnReset ()
	{
		ResetTrigger();
	}

	private void ResetTrigger()
	{
		if( animatorStateNameHash != 0 )
		{
			// Fixes paused animators being unpaused when they reset.
			animator.speed = originalSpeed;
			animator.Play( animatorStateNameHash, 0, 0 );
			animator.speed = 0;
		}
	}

	/// <summary>
	/// Resumes at the original speed; rewinds to time 0 only when restart is enabled.
	/// </summary>
	public override void OnStart()
	{
		animator.speed = originalSpeed;
		if( shouldRestartOnTrigger )
		{
			animator.Play( animatorStateNameHash, 0, 0 );
		}
	}

	public override void OnStop()
	{
		animator.speed = 0;
	}
}
