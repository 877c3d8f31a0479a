// The HUD's marker for the ghost racer: while shown it tells how many metres the ghost is ahead (+) or behind (-).
using UnityEngine;
using UnityEngine.UI;

public class GhostIndicator : MonoBehaviour
{
    [SerializeField]
    private Text distanceText;

    private GhostPlayer target;
    private bool showing;

    public void SetGhostTarget(GhostPlayer ghostPlayer)
    {
        target = ghostPlayer;
    }

    public void ShowIndicator()
    {
        showing = true;
    }

    public void HideIndicator()
    {
        showing = false;
        distanceText.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        LevelManager levelManager = SingleSceneSingleton<LevelManager>.Instance;
        if (!showing || target == null || levelManager == null || levelManager.PhysicalPlayer == null) return;

        int metres = Mathf.RoundToInt(target.transform.position.x - levelManager.PhysicalPlayer.Rigidbody.position.x);
        distanceText.gameObject.SetActive(true);
        distanceText.text = (metres > 0 ? "+" : string.Empty) + metres + " m";
    }
}
