/*
 * Plays the configured sound whenever the object is enabled; resetting just deactivates the object
 * again.
 */
using UnityEngine;

public class ResettableFireworks : ResettableComponent
{
    [SerializeField]
    private string SoundEffect;

    protected override void OnEnable()
    {
        base.OnEnable();
        AudioController.Play(SoundEffect);
    }

    public override void ResetComponent()
    {
        gameObject.SetActive(false);
    }
}
