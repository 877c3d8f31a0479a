using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This class simply provides more clickable space for a button, while maintaining the button look and feel.  It can be useful
/// when your button doesn't have full alpha in a gif or an image and some of the clickable space is lost with a standard button, 
/// and no colliders.  Just put this component on a child of your button with the Graphic component, and make the rect transform 
/// bigger than the image or text if there is one.
/// </summary>
public class ButtonColliderUtil : Graphic,
IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler, IMoveHandler, IPointerClickHandler, ISubmitHandler {
    /// <summary>
    /// Must be assigned; every handler below calls it without a null check.
    /// </summary>
    [SerializeField]
    private Button owningButton;

    /// <summary>
    /// Quit no need in this override so clear the mesh vhs.
    /// </summary>
    /// <param name="vh"></param>
    protected override void OnPopulateMesh(VertexHelper vh) {
        // Nothing is drawn, but the rect still receives raycasts, so this area stays clickable
        // while invisible.
        vh.Clear();
    }

    /// <summary>
    /// Each event is passed to the button, so its highlight, press and click behave as if the
    /// button itself was hit.
    /// </summary>
    public void OnDeselect(BaseEventData eventData) {
        owningButton.OnDeselect(eventData);
    }

    public void OnMove(AxisEventData eventData) {
        owningButton.OnMove(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        owningButton.OnPointerEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData) {
        owningButton.OnPointerExit(eventData);
    }

    public void OnPointerClick(PointerEventData eventData) {
        owningButton.OnPointerClick(eventData);
    }

    public void OnPointerDown(PointerEventData eventData) {
        owningButton.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData) {
        owningButton.OnPointerUp(eventData);
    }

    public void OnSelect(BaseEventData eventData) {
        owningButton.OnSelect(eventData);
    }

    public void OnSubmit(BaseEventData eventData) {
        owningButton.OnSubmit(eventData);
    }
}
