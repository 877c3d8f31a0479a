/*
 * Rebinds the attached Animator and writes NormalizedOffset into the float parameter named by
 * ParameterName, so the animation restarts at a chosen point in its cycle.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationCycleOffset : ResettableComponent
{
    private Animator Animator;
    public float NormalizedOffset;
    public string ParameterName = "CycleOffset";

    protected void Start()
    {
        Animator = GetComponent<Animator>();
        ResetAnimation();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start when the object first activates, so the Animator is fetched
        // here too, before ResetAnimation uses it.
        Animator = GetComponent<Animator>();
        ResetAnimation();
    }

    public override void ResetComponent()
    {
        ResetAnimation();
    }

    private void ResetAnimation()
    {
        Animator.Rebind();
        Animator.SetFloat(ParameterName, NormalizedOffset);
    }
}
