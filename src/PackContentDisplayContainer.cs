/*
 * Plays in or out effect groups to show or hide a panel, and lets one transition finish before the
 * next one starts. Show and Hide only record the wanted state. AttemptPlayAnimation starts a
 * transition only when no group is still playing and the wanted state differs from the current
 * one. Each finished group lowers the counter and retries, so a request made during a transition
 * takes effect after it ends.
 */
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.Events;

public class PackContentDisplayContainer : MonoBehaviour
{
    [SerializeField] private List<TSEffectsGroup> inEffects;
    [SerializeField] private List<TSEffectsGroup> outEffects;

    /// <summary>
    /// Zeroed on enable so a count left from before disabling does not block new transitions.
    /// </summary>
    private int playingAnimations;
    private bool isHidden = true;

    private bool shouldBeHidden = true;

    private void Awake()
    {
        foreach (var item in inEffects)
        {
            item.onFinished.AddListener(OnEvent_AnimationFinished);
        }

        foreach (var item in outEffects)
        {
            item.onFinished.AddListener(OnEvent_AnimationFinished);
        }
    }

    private void OnEnable()
    {
        playingAnimations = 0;
    }

    public void Hide()
    {
        shouldBeHidden = true;
        AttemptPlayAnimation();
    }

    public void Show()
    {
        shouldBeHidden = false;
        AttemptPlayAnimation();
    }

    private void OnEvent_AnimationFinished()
    {
        // After an out transition, the object is deactivated once the count reaches zero.
        playingAnimations--;

        // After the last out group has finished the object is deactivated, and it is activated
        // again before playing in.
        if (isHidden && playingAnimations == 0)
        {
            gameObject.SetActive(false);
        }

        AttemptPlayAnimation();
    }

    private void AttemptPlayAnimation()
    {
        if (playingAnimations > 0)
        {
            return;
        }

        if (shouldBeHidden == isHidden)
        {
            return;
        }

        if (shouldBeHidden)
        {
            PackHighlightEffect.SetHighlightEffect(false);

            isHidden = true;

            foreach (var item in inEffects)
            {
                item.ResetTweensManual();
            }

            // With no out groups the count is zero, no finish event arrives, and the object stays
            // active.
            playingAnimations = outEffects.Count;

            foreach (var item in outEffects)
            {
                item.Play();
            }
        }
        else
        {
            // Activated first so the in groups play on an active object.
            gameObject.SetActive(true);
            PackHighlightEffect.SetHighlightEffect(true);

            isHidden = false;

            foreach (var item in outEffects)
            {
                // Out tweens are reset so the next hide starts from their beginning.
                item.ResetTweensManual();
            }

            playingAnimations = inEffects.Count;

            foreach (var item in inEffects)
            {
                item.Play();
            }
        }
    }
}
