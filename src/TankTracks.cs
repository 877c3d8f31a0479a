/*
 * Scrolls a track material's main and normal textures along V each update to fake moving treads.
 * It uses the wheel's negated RPS when a wheel is assigned and Speed otherwise. Destroying the
 * component resets both offsets to zero.
 */
using UnityEngine;

public class TankTracks : UpdatableMonoBehaviour
{
    public Material Material;
    public float Speed;
    public SpitRoast_02 wheel;

    private Vector2 offset;
    private int maintexShaderId = -1;
    private int normalShaderId = -1;

    public float SpeedToUse
    {
        get
        {
            if (wheel != null)
            {
                return -wheel.RPS;
            }

            return Speed;
        }
    }

    private int MainTexShaderId
    {
        get
        {
            // A value of -1 means the ID has not been looked up yet, so PropertyToID runs once per
            // instance.
            if (maintexShaderId == -1)
            {
                maintexShaderId = Shader.PropertyToID("_MainTex");
            }
            return maintexShaderId;
        }
    }

    private int NormalShaderId
    {
        get
        {
            if (normalShaderId == -1)
            {
                normalShaderId = Shader.PropertyToID("_Normal");
            }
            return normalShaderId;
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        // offset keeps accumulating while the tracks move; only OnDestroy resets it.
        offset.y += Time.deltaTime * SpeedToUse;
        Material.SetTextureOffset(MainTexShaderId, offset);
        Material.SetTextureOffset(NormalShaderId, offset);
    }

    private void OnDestroy()
    {
        Material.SetTextureOffset(MainTexShaderId, Vector2.zero);
        Material.SetTextureOffset(NormalShaderId, Vector2.zero);
    }
}
