using System;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;

/// <summary>
/// Shows the game's dialogs, one over the other, in the scene that holds it. A dialog is the
/// PopupViewController prefab at Resources/Popups/&lt;identifier&gt;, made under this object. Closing a
/// dialog with a choice calls the callback given for that choice; a choice without its own
/// callback falls back to the close callback (and a plain close to the "no" callback).
/// </summary>
public class PopupController : SingleSceneSingleton<PopupController>
{
    public const string POPUP_RESOURCE_PATH = "Popups/";

    private class ShownPopup
    {
        public string identifier;
        public PopupViewController view;
        public Action onYes, onNo, onClose, onExtraAction;
    }

    private readonly List<ShownPopup> shownPopups = new List<ShownPopup>();

    public bool IsShowingAnyPopup => shownPopups.Count > 0;

    public void ShowNewPopup(string identifier, bool animated, Action onYes, Action onNo, Action onClose, Action onExtraAction)
    {
        PopupViewController prefab = Resources.Load<PopupViewController>(POPUP_RESOURCE_PATH + identifier);
        if (prefab == null)
        {
            Debug.LogError("Popup " + identifier + " not found");
            return;
        }

        PopupViewController view = Instantiate(prefab, transform);
        view.name = identifier;
        if (!view.IsAllowedToShow)
        {
            Destroy(view.gameObject);
            return;
        }

        shownPopups.Add(new ShownPopup { identifier = identifier, view = view, onYes = onYes, onNo = onNo, onClose = onClose, onExtraAction = onExtraAction });
        view.gameObject.SetActive(true);
        view.ViewWillAppear(animated);
        view.StartTransition(true, animated, () => view.ViewDidAppear(animated));
    }

    public void CloseActivePopup(bool animated, PopupActionType actionType)
    {
        if (shownPopups.Count > 0)
        {
            Close(shownPopups[shownPopups.Count - 1], animated, actionType);
        }
    }

    public void ClosePopup(string identifier, bool animated, PopupActionType actionType)
    {
        ShownPopup popup = shownPopups.FindLast(shown => shown.identifier == identifier);
        if (popup != null)
        {
            Close(popup, animated, actionType);
        }
    }

    /// <summary>
    /// Dismisses every dialog without calling any of their callbacks.
    /// </summary>
    public void CloseAllPopups(bool animated)
    {
        for (int i = shownPopups.Count - 1; i >= 0; i--)
        {
            Close(shownPopups[i], animated, PopupActionType.None);
        }
    }

    private void Close(ShownPopup popup, bool animated, PopupActionType actionType)
    {
        shownPopups.Remove(popup);
        PopupViewController view = popup.view;
        view.ViewWillDisappear(animated);
        view.StartTransition(false, animated, () =>
        {
            view.ViewDidDisappear(animated);
            Destroy(view.gameObject);
        });

        Action callback = null;
        switch (actionType)
        {
            case PopupActionType.Yes: callback = popup.onYes ?? popup.onClose; break;
            case PopupActionType.No: callback = popup.onNo ?? popup.onClose; break;
            case PopupActionType.ExtraAction1: callback = popup.onExtraAction ?? popup.onClose; break;
            case PopupActionType.Close: callback = popup.onClose ?? popup.onNo; break;
        }
        callback?.Invoke();
    }
}
