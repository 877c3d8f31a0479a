/*
 * Makes this transform trail a target like a damped spring, in both position and rotation, every
 * physics step. Each update decays the current offset toward zero and clamps it to a limit. The
 * next velocity comes from how far the offset moved during the step. LocalPosition and
 * LocalRotation expose the result in the target's space.
 */
using UnityEngine;
using ExtensionMethods;

public class SpringDynamics : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float linearLimit;
    [SerializeField]
    private float linearSpring;
    [SerializeField]
    private float linearDamping;
    [SerializeField]
    private float angularLimit;
    [SerializeField]
    private float angularSpring;
    [SerializeField]
    private float angularDamping;

    [HideInInspector]
    public Vector3 LocalPosition;
    [HideInInspector]
    public Quaternion LocalRotation;

    private Vector3 lVelocity;
    private Vector3 aVelocity;

    private void FixedUpdate()
    {
        // A zero step would divide by zero in the velocity calculations below.
        if (Time.deltaTime == 0f)
        {
            return;
        }

        this.UpdateLPosition();
        this.UpdateAPosition();
    }

    public void UpdateLPosition()
    {
        Vector3 displacement = this.transform.position - this.target.position;
        Vector3 offset = displacement + Time.deltaTime * this.lVelocity;

        // The spring acts as exponential decay: with linearSpring 10 and a 0.02 s step, the offset
        // shrinks by e^-0.2 ≈ 0.82.
        float damping = Mathf.Exp(-Time.deltaTime * this.linearSpring);
        offset *= damping;

        float magnitude = offset.magnitude;
        if (magnitude > this.linearLimit)
        {
            offset *= this.linearLimit / magnitude;
            magnitude = this.linearLimit;
        }

        this.transform.position = this.target.position + offset;

        damping = Mathf.Exp(-Time.deltaTime * this.linearDamping);
        // The change in offset over the step, damped, becomes the velocity carried into the next
        // step.
        this.lVelocity = (offset - displacement) * damping / Time.deltaTime;

        this.LocalPosition = this.target.transform.worldToLocalMatrix.MultiplyPoint3x4(this.transform.position);
    }

    public void UpdateAPosition()
    {
        // Same scheme for rotation: the relative rotation is turned into a vector by
        // AngularMomentum and back into a rotation with Quaternion().
        Vector3 displacement = (Quaternion.Inverse(this.target.rotation) * this.transform.rotation).AngularMomentum(); // theta
        Vector3 offset = displacement + Time.deltaTime * this.aVelocity;

        float damping = Mathf.Exp(-Time.deltaTime * this.angularSpring);
        offset *= damping;

        float magnitude = offset.magnitude;
        if (magnitude > this.angularLimit)
        {
            offset *= this.angularLimit / magnitude;
            magnitude = this.angularLimit;
        }

        this.transform.rotation = this.target.rotation * offset.Quaternion();

        damping = Mathf.Exp(-Time.deltaTime * this.angularDamping);
        this.aVelocity = (offset - displacement) * damping / Time.deltaTime;

        this.LocalRotation = Quaternion.Inverse(this.target.rotation) * this.transform.rotation;
    }
}
