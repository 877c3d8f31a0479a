/*
 * Base for components that must implement OnUpdate(deltaTime) and that register with the scene's
 * UpdatableManager while enabled; both steps are skipped when no manager exists.
 */
using UnityEngine;

public abstract class UpdatableMonoBehaviour : MonoBehaviour
{
  public abstract void OnUpdate(float deltaTime);

  protected virtual void OnEnable()
  {
    if (SingleSceneSingleton<UpdatableManager>.Exists)
      SingleSceneSingleton<UpdatableManager>.Instance.Add(this);
  }

  protected void OnDisable()
  {
    if (SingleSceneSingleton<UpdatableManager>.Exists)
      SingleSceneSingleton<UpdatableManager>.Instance.Remove(this);
  }
}
