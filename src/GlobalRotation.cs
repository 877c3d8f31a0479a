using UnityEngine;

public class GlobalRotation : MonoBehaviour
{
  [SerializeField]
  private Vector3 rotation = Vector3.zero;

  // Update is called once per frame
  void Update()
  {
    // Resets the world rotation only after the transform has changed, such as when a moving parent
    // turns it. Clearing the flag stops the reset from repeating while nothing moves.
    if (transform.hasChanged)
    {
      transform.rotation = Quaternion.Euler(rotation);
      transform.hasChanged = false;
    }
  }
}
