/*
 * After the base update, sets the inherited RPS from the vehicle's speed along its forward axis.
 * The speed comes from the player's rigidbody when one exists, and otherwise from the change in
 * position.
 */
using UnityEngine;

public class VelocityBasedSpitRoast : SpitRoast_02
{
    [SerializeField]
    Transform vehicleTransform;

    [SerializeField]
    float maxRPS = 10f;

    [SerializeField]
    float maxRPSVelocity = 30f;

    float projectedVelocity;
    private Vector3 previousPosition;
    private PhysicalPlayer physicalPlayer;

    /// <summary>
    /// Editor-only defaults: spin about the local x axis, driven by the parent.
    /// </summary>
    void Reset()
    {
        if (!Constants.IS_EDITOR) return;
        this.Axis = Vector3.right;
        this.Space = Space.Self;
        vehicleTransform = transform.parent;
    }

    void Awake()
    {
        if (vehicleTransform == null) vehicleTransform = transform.parent;
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        physicalPlayer = SingleSceneSingleton<LevelManager>.Instance.PhysicalPlayer;

        if (physicalPlayer == null)
        {
            // previousPosition briefly holds the velocity, then is set back to the position for
            // the next frame.
            previousPosition = (vehicleTransform.position - this.previousPosition) / deltaTime;
            projectedVelocity = Vector3.Dot(previousPosition, vehicleTransform.forward);

            previousPosition = vehicleTransform.position;
        }
        else
        {
            projectedVelocity = Vector3.Dot(physicalPlayer.Rigidbody.velocity, vehicleTransform.forward);
        }

        // Maps speed linearly onto plus or minus maxRPS. With 30 and 10, speed 0 gives 0, 15 gives
        // 5, and anything past 30 is clamped to 10.
        RPS = Mathf.Lerp(-maxRPS, maxRPS, (maxRPSVelocity + projectedVelocity) / (maxRPSVelocity * 2));

    }
}
