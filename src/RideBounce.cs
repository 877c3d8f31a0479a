/*
 * Rocks the object about its local Z axis each physics step, chasing a Perlin-noise target angle
 * scaled by speed. When speed is zero or below, the angle decays exponentially back toward zero.
 */
using UnityEngine;

public class RideBounce : MonoBehaviour
{
    public float speed;

    [SerializeField]
    private float powerCurve = 0.9f;

    [SerializeField]
    private float amplitude = 1f;

    [SerializeField]
    private float frequency = 1f;

    [SerializeField]
    private float upForce = 1f;

    [SerializeField]
    private float downForce = -1f;

    [SerializeField]
    private float damping = 0.5f;

    private float angle;

    private float velocity;

    private void FixedUpdate()
    {
        if (this.speed > 0f)
        {
            // Power rises from 0 toward 1 as speed grows: with powerCurve 0.9 and speed 10, 1 -
            // 0.9^10 ≈ 0.65.
            float power = Mathf.Max(1f - Mathf.Pow(this.powerCurve, this.speed), 0f);
            float time = Time.time * this.frequency;
            float cameraTargetAngle = Mathf.PerlinNoise(time * 0.8660254f, time * 0.5f) * this.amplitude * power; // sqrt(3) * 0.5f, 0.5f

            // Above the target, only the constant downForce acts, with no damping. Below it, a
            // pull proportional to the gap is added and the velocity is then damped.
            if (this.angle > cameraTargetAngle)
            {
                this.velocity += this.downForce * Time.deltaTime;
            }
            else
            {
                this.velocity += this.upForce * (cameraTargetAngle - this.angle) * Time.deltaTime;
                float decay = Mathf.Exp(-Time.deltaTime / this.damping);
                this.velocity *= decay;
            }

            this.angle += this.velocity * Time.deltaTime;
        }
        else
        {
            float decay = Mathf.Exp(-Time.deltaTime / this.damping);
            this.angle *= decay;
        }

        this.transform.localRotation = Quaternion.Euler(0f, 0f, this.angle);
    }
}
