/*
 * Turns drag, pinch and scroll input over an invisible full-screen UI graphic into free movement
 * of a detached camera. DetachCamera records the camera's parent and seeds CameraRotation, which
 * Rotate and Roll accumulate and write back, and ReattachCamera restores the parent. Each OnDrag
 * picks one action by modifier and touch count, then stores the pointer state for the next event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public sealed class ScreenshotModeInput : Graphic,
                                          IBeginDragHandler, IDragHandler, IScrollHandler, IPointerClickHandler
{
    public MainCamera MainCamera;

    public ModifierButton RotateModifierButton;
    public ModifierButton RollModifierButton;

    /// <summary>
    /// Degrees per pixel of drag: a 72 px drag turns the camera 10 degrees.
    /// </summary>
    public const float RotationSensitivity = 1f / 7.2f;
    public const float DragSensitivity = 1f / 54f;
    public const float ZoomSensitivity = 0.9f;

    /// <summary>
    /// Scales panning and zooming only; Rotate and Roll ignore it.
    /// </summary>
    public float SensitivityScale = 1f;

    private Vector2 BeginDragPosition;
    private Vector2 LastRotationDragPosition;
    private float LastRollInput;
    private int PreviousTouchCount;

    /// <summary>
    /// Non-null while detached, so a repeated DetachCamera returns early and keeps the recorded
    /// parent.
    /// </summary>
    private Transform PreviousCameraAttachment;
    private Quaternion CameraRotation;

    private bool WasTrackPieceCullingEnabled;

    public bool KeepTransformOnReattach;

    /// <summary>
    /// Accepting every hit test and drawing an empty mesh makes this graphic an invisible catcher
    /// of pointer events.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        return true;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    public void DetachCamera()
    {
        if (PreviousCameraAttachment != null) return;

        PreviousCameraAttachment = MainCamera.transform.parent;
        MainCamera.transform.SetParent(null, true);

        this.CameraRotation = MainCamera.transform.rotation;
    }

    public void ReattachCamera()
    {
        if (PreviousCameraAttachment != null)
        {
            if (KeepTransformOnReattach)
            {
                MainCamera.transform.SetParent(this.PreviousCameraAttachment, true);
            }
            else
            {
                MainCamera.transform.SetParent(this.PreviousCameraAttachment, false);
                MainCamera.transform.localPosition = Vector3.zero;
                MainCamera.transform.localRotation = Quaternion.identity;
            }

            this.PreviousCameraAttachment = null;
        }
    }

    /// <summary>
    /// Reparents at zero local pose to take the parent's world pose, then unparents keeping it, and
    /// resyncs CameraRotation to that pose.
    /// </summary>
    public void ResetCamera()
    {
        MainCamera.transform.SetParent(this.PreviousCameraAttachment, false);
        MainCamera.transform.localPosition = Vector3.zero;
        MainCamera.transform.localRotation = Quaternion.identity;
        MainCamera.transform.SetParent(null, true);
        this.CameraRotation = MainCamera.transform.rotation;
    }

    public void OnPointerClick(PointerEventData EventData)
    {
        if (EventData.dragging) return;
    }

    public void OnBeginDrag(PointerEventData EventData)
    {
        this.BeginDragPosition = EventData.position;
        // Seeding from the press point makes the first OnDrag measure from where the drag began.
        this.LastRotationDragPosition = EventData.position;
        this.LastRollInput = ComputeRollInput(EventData.position);
    }

    public float ComputeRollInput(Vector2 ScreenPosition)
    {
        float _;
        return ComputeRollInput(ScreenPosition, out _);
    }

    /// <summary>
    /// Gives the pointer's angle around the screen centre in degrees, -180 to 180 with 0 to the
    /// right; on 1920x1080, (960, 1040) gives 90 and a length of 500.
    /// </summary>
    public float ComputeRollInput(Vector2 ScreenPosition, out float FromScreenCenterLength)
    {
        Vector2 CenterRelativePosition = ScreenPosition - new Vector2(Screen.width, Screen.height) * 0.5f;
        FromScreenCenterLength = CenterRelativePosition.magnitude;
        CenterRelativePosition.Normalize();
        return Mathf.Atan2(CenterRelativePosition.y, CenterRelativePosition.x) * Mathf.Rad2Deg;
    }

    public void OnDrag(PointerEventData EventData)
    {
        Vector2 PositionThisFrame = EventData.position;
        // BeginDragPosition is overwritten after every OnDrag, so this is movement since the
        // previous event.
        Vector2 PositionDelta = EventData.position - this.BeginDragPosition;

        float ScreenCenterDistancePx;
        float RollInput = ComputeRollInput(EventData.position, out ScreenCenterDistancePx);

        // Shift and Control act like the on-screen modifiers; rotation wins over roll, which wins
        // over pinch and pan.
        bool IsRotationModifierHeld = RotateModifierButton.Held || Input.GetKey(KeyCode.LeftShift);
        bool IsRollModifierHeld = RollModifierButton.Held || Input.GetKey(KeyCode.LeftControl);
        if (IsRotationModifierHeld)
        {
            Vector2 RotationInput = PositionThisFrame - this.LastRotationDragPosition;
            this.Rotate(RotationInput);
        }
        else if (IsRollModifierHeld)
        {
            // Ignores roll within 10% of screen height from centre (108 px at 1080 px tall), where
            // small moves swing the angle sharply.
            if (ScreenCenterDistancePx > Screen.height * 0.1f)
            {
                this.Roll(RollInput - this.LastRollInput);
            }
        }
        else if (Input.touchCount == 2)
        {
            float PreviousPinchDistance;
            float PinchDistance = Vector3.Distance((Vector3)Input.GetTouch(1).position,
                                                   (Vector3)Input.GetTouch(0).position);

            PreviousPinchDistance = Vector3.Distance((Vector3)(Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition),
                                                     (Vector3)(Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition));

            // Change in finger spacing as a fraction of view height: spreading 108 px on 1080 px
            // gives 0.1, so Zoom(1).
            float Delta = (PinchDistance - PreviousPinchDistance) / this.MainCamera.Camera.pixelHeight;

            this.Zoom(Delta * 10f);
        }
        else if (Input.touchCount < 2 && this.PreviousTouchCount == Input.touchCount)
        {
            Vector2 TranslationInput = PositionDelta;
            this.Translate(TranslationInput);
        }

        // Updated in every branch, so switching modifier mid-drag continues from the current
        // pointer without a jump.
        this.LastRollInput = RollInput;
        this.BeginDragPosition = PositionThisFrame;
        this.LastRotationDragPosition = PositionThisFrame;
        this.PreviousTouchCount = Input.touchCount;
    }

    public void OnScroll(PointerEventData EventData)
    {
        // Rounds the scroll amount up to whole steps, keeping its sign: 0.3 becomes 1 and -2.5
        // becomes -3.
        int ZoomDelta = Mathf.CeilToInt (Mathf.Abs(EventData.scrollDelta.y));
        this.Zoom(Mathf.Sign(EventData.scrollDelta.y) * ZoomDelta);
    }

    public void Zoom(float delta)
    {
        this.MainCamera.transform.position += MainCamera.transform.forward * delta * ZoomSensitivity * this.SensitivityScale;
    }

    public void Roll(float Delta)
    {
        // Wraps a jump across the ±180 seam: going from 170 to -170 gives -340, corrected to 20.
        if (Delta < -180f) Delta += 360f;
        else if (Delta > 180f) Delta -= 360f;

        Transform MainCameraTransform = this.MainCamera.transform;

        this.CameraRotation = Quaternion.AngleAxis(-Delta, MainCameraTransform.forward) * this.CameraRotation;
        this.UpdateRotation();
    }

    public void Translate(Vector2 TranslationInput)
    {
        Transform MainCameraTransform = this.MainCamera.transform;

        Vector3 CameraUp = MainCameraTransform.up;
        Vector3 CameraRight = MainCameraTransform.right;

        MainCameraTransform.Translate((TranslationInput.x * -CameraRight + TranslationInput.y * -CameraUp) * DragSensitivity * this.SensitivityScale,
                                      Space.World);
    }

    public void Rotate(Vector2 RotationInput)
    {
        Transform MainCameraTransform = this.MainCamera.transform;

        Vector3 CameraUp = MainCameraTransform.up;
        Vector3 CameraRight = MainCameraTransform.right;

        // Both axes are read before either turn is applied; horizontal drag yaws about the
        // camera's up, vertical drag pitches about its right.
        this.CameraRotation = Quaternion.AngleAxis(-RotationInput.x * RotationSensitivity, CameraUp) * this.CameraRotation;
        this.CameraRotation = Quaternion.AngleAxis(RotationInput.y * RotationSensitivity, CameraRight) * this.CameraRotation;
        this.UpdateRotation();
    }

    public void UpdateRotation()
    {
        this.MainCamera.transform.rotation = this.CameraRotation;
    }
}
