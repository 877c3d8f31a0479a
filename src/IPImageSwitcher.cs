/*
 * At start, shows the TR sprite on the image, logging an error that names this object when that
 * sprite is unassigned.
 */
using UnityEngine;

public class IPImageSwitcher : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image imageComponent;
    [SerializeField] private Sprite OGSprite;
    [SerializeField] private Sprite USASprite;
    [SerializeField] private Sprite TRSprite;

    void Start()
    {
        if (TRSprite == null)
        {
            Debug.LogError("TR Sprite is not set in IPImageSwitcher on Object: " + gameObject.name, this);
        }
            // Runs whether or not the check above logged.
            imageComponent.sprite = TRSprite;

    }
}
