using UnityEngine;

/// <summary>
/// Rotates by Angles degrees per second; Reset snaps back to identity once, then clears itself so
/// the spin continues from zero.
/// </summary>
public class Tumble : MonoBehaviour
{
    public Vector3 Angles;
    public bool Reset;

    private void FixedUpdate()
    {
        if (this.Reset)
        {
            transform.localRotation = Quaternion.identity;
            this.Reset = false;
        }
        transform.Rotate(this.Angles * Time.deltaTime);
    }
}
