// A recorded run (a daily challenge opponent, or the player's own best) replayed beside the rider: each frame it
// stands where the recording was at the race's game time. LevelManager.AddGhost makes one.
using UnityEngine;

public class GhostPlayer : MonoBehaviour
{
    private RecordObjectBinary[] frames = new RecordObjectBinary[0];
    private int index;

    public RecordingContainerBinary Recording { get; private set; }

    public void Init(RecordingContainerBinary recording)
    {
        Recording = recording;
        frames = recording.recordingArray ?? recording.recording.ToArray();
        index = 0;
        Follow(0f);
    }

    // The game time at which the recording passed that checkpoint, or -1 when it did not.
    public float GetCheckpointTime(string checkpointId)
    {
        if (Recording != null && Recording.checkpointArray != null)
        {
            foreach (CheckpointObject checkpoint in Recording.checkpointArray)
            {
                if (checkpoint.checkpointID == checkpointId) return checkpoint.timestamp;
            }
        }
        return -1f;
    }

    private void Update()
    {
        if (SingleSceneSingleton<LevelManager>.Exists)
        {
            Follow(SingleSceneSingleton<LevelManager>.Instance.GameTime);
        }
    }

    private void Follow(float time)
    {
        if (frames.Length == 0) return;
        if (index >= frames.Length || frames[index].timestamp > time) index = 0;
        while (index + 1 < frames.Length && frames[index + 1].timestamp <= time) index++;

        RecordObjectBinary a = frames[index];
        RecordObjectBinary b = frames[Mathf.Min(index + 1, frames.Length - 1)];
        float span = b.timestamp - a.timestamp;
        float t = span > 0f ? Mathf.Clamp01((time - a.timestamp) / span) : 0f;
        transform.position = Vector3.LerpUnclamped(new Vector3(a.pX, a.pY, a.pZ), new Vector3(b.pX, b.pY, b.pZ), t);
        transform.rotation = new Quaternion(a.rX, a.rY, a.rZ, a.rW);
    }
}
