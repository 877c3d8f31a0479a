/*
 * Each late update, turns the object so its forward axis faces the main camera, and skips any
 * frame with no level manager or no camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
  private void LateUpdate()
  {
    if(SingleSceneSingleton<LevelManager>.Instance && SingleSceneSingleton<LevelManager>.Instance.MainCamera != null)
    {
      Vector3 cameraDirection = SingleSceneSingleton<LevelManager>.Instance.MainCamera.transform.position - transform.position;
      transform.rotation = Quaternion.LookRotation(cameraDirection, Vector3.up);
    }
  }
}
