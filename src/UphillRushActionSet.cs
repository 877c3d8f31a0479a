/*
 * Maps keyboard and joystick state to named game actions, reading the input afresh on every
 * property access.
 */
using UnityEngine;

public class UphillRushActionSet
{
    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so menu and powerup fire once per
    /// press. The rotate and move properties use GetKey and stay true while the key is held.
    /// </summary>
    public bool MenuPressed => Input.GetKeyDown(KeyCode.Escape);

    public bool ActivatePowerupPressed
    {
        get
        {
            // Space and joystick button 0 both trigger the powerup.
            if (!Input.GetKeyDown(KeyCode.Space))
            {
                return Input.GetKeyDown(KeyCode.Joystick1Button0);
            }
            return true;
        }
    }

    public bool RotateLeftPress => Input.GetKey(KeyCode.LeftArrow);

    public bool RotateRightPress => Input.GetKey(KeyCode.RightArrow);

    public bool MoveForwardPressed => Input.GetKey(KeyCode.UpArrow);

    public bool MoveBackwardPressed => Input.GetKey(KeyCode.DownArrow);
}
