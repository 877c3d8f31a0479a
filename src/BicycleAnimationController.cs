/*
 * Drives a legacy Animation clip's playback position from how fast the object moves, instead of
 * letting the clip play at its own rate. Start sets the clip's speed to zero. Each OnUpdate then
 * adds the distance covered divided by unitDistance to the clip's normalizedTime. Speed comes from
 * the PhysicalPlayer while it has contact points or is submerged. With no player, it comes from
 * the frame's movement along transform.forward. Otherwise it decays exponentially while airborne.
 */
using UnityEngine;

public class BicycleAnimationController : UpdatableMonoBehaviour
{

    [SerializeField]
    private Animation animationComponent;

    [SerializeField]
    private PhysicalPlayer physicalPlayer;

    [Header("Tweakables")]
    [SerializeField]
    private float unitDistance = 1.0f;

    [SerializeField]
    private float slowDownInAir = 1.0f;

    [SerializeField]
    [Tooltip("0 means no limits")]
    private float maxAnimSpeed;

    private float speed;

    private Vector3 previousPosition;

    void Awake()
    {
        if (animationComponent == null)
        {
            animationComponent = GetComponent<Animation>();
        }
    }


    void Start()
    {
        if (animationComponent == null)
        {
            return;
        }
        if (physicalPlayer == null)
        {
            physicalPlayer = GetComponentInParent<PhysicalPlayer>();
        }
        // With speed at zero the clip never advances by itself, so only the normalizedTime writes
        // in OnUpdate move it.
        animationComponent[animationComponent.clip.name].speed = 0.0f;
    }


    public override void OnUpdate(float deltaTime)
    {
        if (animationComponent == null)
        {
            return;
        }
        if (animationComponent && unitDistance != 0.0f)
        {
            if (physicalPlayer && (physicalPlayer.ContactPoints > 0 || physicalPlayer.Submersion > 0))
            {
                speed = physicalPlayer.SpeedRelativeToTrack;
            }
            else if (physicalPlayer == null)
            {
                // Without a player, speed is the forward part of this frame's displacement;
                // previousPosition starts at the origin before the first update.
                speed = Vector3.Dot((transform.position - previousPosition) / deltaTime, transform.forward);
                previousPosition = transform.position;
            }
            else
            {
                // Airborne decay: with slowDownInAir 1 and deltaTime 0.5, speed is multiplied by
                // about 0.61.
                speed *= Mathf.Exp(-deltaTime * slowDownInAir);
            }
            if (maxAnimSpeed != 0.0f)
            {
                if (Mathf.Abs(speed) > maxAnimSpeed)
                {
                    speed = Mathf.Clamp(speed, -maxAnimSpeed, maxAnimSpeed);
                }
            }
            // Clip cycles advanced this frame; with unitDistance 2 and speed 4 over 0.5 s, cycles is 1,
            // one full loop.
            float cycles = (deltaTime * speed) / unitDistance;
            // A deltaTime of zero makes the fallback speed NaN or infinite, and skipping the frame
            // keeps normalizedTime finite.
            if (float.IsNaN(cycles) || float.IsInfinity(cycles))
            {
                return;
            }
            animationComponent[animationComponent.clip.name].normalizedTime += cycles;
        }
    }

}
