using UnityEngine;

public class TextureAnimator : UpdatableMonoBehaviour {

    [SerializeField]
    Material materialToAnimate;

    [SerializeField]
    Vector2[] tileOffsets;

    [SerializeField]
    float fps;

    /// <summary>
    /// Static, so every animator shares one frame counter and stays in step.
    /// </summary>
    static float frame;
    static bool updatedThisFrame;

    void OnDestroy()
    {
        // Resets the shared material so the offset does not persist on it.
        materialToAnimate.mainTextureOffset = Vector2.zero;
    }

    public override void OnUpdate(float deltaTime)
    {
        // Only the first instance updating each frame advances the counter; LateUpdate clears the
        // flag for the next frame. The counter wraps at that instance's tile count, so each
        // instance wraps it again at its own.
        if (!updatedThisFrame) {
            updatedThisFrame = true;
            frame = (frame + deltaTime * fps) % tileOffsets.Length;
        }
        materialToAnimate.mainTextureOffset = tileOffsets[Mathf.FloorToInt(frame) % tileOffsets.Length];

    }

    public void LateUpdate()
    {
        updatedThisFrame = false;
    }
}
