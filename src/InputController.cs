// The rider's controls. The HUD's buttons set these flags while they are held (GameHUDViewController.OnButton*,
// TutorialPowerupButton); LevelManager reads them each frame of a race and clears the one-shot presses it has handled.
using UnityEngine;

public class InputController : Singleton<InputController>
{
    public bool menuMoveForward;
    public bool menuMoveBackward;
    public bool menuRotateLeft;
    public bool menuRotateRight;
    public bool menuPowerupUsed;
    public bool menuPowerupUsedTutorial;
    public bool menuPressedMenu;

    // +1 while only forward is held, -1 while only backward is held, else 0.
    public float Throttle { get { return (menuMoveForward ? 1f : 0f) - (menuMoveBackward ? 1f : 0f); } }

    // +1 turns the rider clockwise as seen from the camera (forward, a front flip), -1 backward.
    public float Rotation { get { return (menuRotateRight ? 1f : 0f) - (menuRotateLeft ? 1f : 0f); } }

    public void ResetInput()
    {
        menuMoveForward = menuMoveBackward = menuRotateLeft = menuRotateRight = false;
        menuPowerupUsed = menuPowerupUsedTutorial = menuPressedMenu = false;
    }
}
