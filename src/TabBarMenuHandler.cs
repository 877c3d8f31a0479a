/*
 * Tracks which tab is selected, switches each tab's selectedImage off for the selected tab and on
 * for the rest, and raises onTabBarSelectionChanged. It also plays one list of effect groups one
 * frame after it is enabled, and another list when it is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;

public class TabBarMenuHandler : MonoBehaviour
{
    /// <summary>
    /// When true, selecting the current index again still refreshes the images and raises the
    /// event.
    /// </summary>
    [SerializeField] private bool alwaysRaiseEvent = default;

    public delegate void OnTabBarSelectionEvent(int index);
    public event OnTabBarSelectionEvent onTabBarSelectionChanged;

    [SerializeField] private bool disableSelected = true;
    [SerializeField] private List<TabBarObject> selectionList = new List<TabBarObject>();

    [Serializable]
    public class TabBarObject
    {
        public GameObject selectedImage;
    }

    #region Effects
    [Header("Effects")]
    [SerializeField] private List<TSEffectsGroup> effectsOnEnable = new List<TSEffectsGroup>();
    [SerializeField] private List<TSEffectsGroup> effectsOnDisable = new List<TSEffectsGroup>();
    #endregion Effects

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    /// <summary>
    /// Starts at -1, so the first Select(0) is not treated as a repeat.
    /// </summary>
    private int currentSelectedIndex = -1;

    private void OnEnable()
    {
        StartCoroutine(ShowEnableEffectsAfterFrameDelay());
    }

    private void OnDisable()
    {
        ShowDisableEffects();
    }

    private IEnumerator ShowEnableEffectsAfterFrameDelay()
    {
        // Waits one frame after OnEnable before playing the enable effects.
        yield return null;

        for(int i = 0; i < effectsOnEnable.Count; i++)
        {
            effectsOnEnable[i].Play();
        }
    }

    private void ShowDisableEffects()
    {
        for(int i = 0; i < effectsOnDisable.Count; i++)
        {
            effectsOnDisable[i].Play();
        }
    }

    public void Select(int index)
    {
        if(currentSelectedIndex == index && !alwaysRaiseEvent)
        {
            return;
        }

        currentSelectedIndex = index;

        if(disableSelected)
        {
            for(int i = 0; i < selectionList.Count; i++)
            {
                // With disableSelected set, every image except the selected index is active. An
                // index outside the list leaves all of them active.
                selectionList[i].selectedImage.SetActive(i != index);
            }
        }

        // The event is null when nothing has subscribed.
        if(onTabBarSelectionChanged != null)
        {
            onTabBarSelectionChanged.Invoke(index);
        }
    }
}
