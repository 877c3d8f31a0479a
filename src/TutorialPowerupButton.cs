/*
 * Click handler that hides the turbo button and sets InputController's menuPowerupUsedTutorial
 * flag; each step is skipped when its target is null.
 */
using UnityEngine;

public class TutorialPowerupButton : MonoBehaviour
{
    [SerializeField]
    private GameObject turboButtonGameobject;

    private InputController InputController { get { return Singleton<InputController>.Instance; } }

    public void OnClickedTurboButton()
    {
        if (turboButtonGameobject != null)
        {
            turboButtonGameobject.SetActive(false);
        }

        if (InputController != null)
        {
            InputController.menuPowerupUsedTutorial = true;
        }
    }
}
