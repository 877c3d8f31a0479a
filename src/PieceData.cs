/*
 * Describes one placed track piece: its source kind, its transform values, a checkpoint order and
 * two neighbor ID slots. Each construction gets a fresh GUID string as its ID. The Is properties
 * classify the piece by case-sensitive matching of Source against fixed strings.
 */
using System;
using UnityEngine;

[Serializable]
public struct PieceData
{
    public string ID;
    public string[] Neighbors;
    public string Source;

    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;

    public int CheckPointOrder;

    public PieceData(string source, Vector3 position, Quaternion rotation, Vector3 scale, int checkPointOrder = -1)
    {
        ID = Guid.NewGuid().ToString();
        // Both slots start null until something assigns them.
        Neighbors = new string[2];
        Source = source;
        Position = position;
        Rotation = rotation;
        Scale = scale;
        CheckPointOrder = checkPointOrder;
    }

    public bool IsStart
    {
        // Either source name counts as a start piece.
        get { return Source == "Start" || Source == "Circle"; }
    }

    public bool IsCheckpoint
    {
        get { return Source == "CheckPoint" || Source == "CheckPoint_10m"; }
    }

    public bool IsFinish
    {
        get { return Source == "Finish"; }
    }
}
