/*
 * Keeps a track segment's padded collider bounds and reports progress along it on world X.
 * RecalculateBounds caches the bounds relative to the transform position, and the Bounds getter
 * re-adds the current position. CheckHalfWay returns true only when progress crosses 0.5.
 */
using System;
using UnityEngine;

public class TrackContainer : MonoBehaviour
{
    public int Index;
    public bool IsHalfWay = false;
    private Bounds _bounds;
    public Vector3[] Nodes = new Vector3[2];

    public Bounds Bounds
    {
        get
        {
            var currentParentPosition = transform.position;
            var currentBoundsPosition = _bounds.center;
            var currentBoundsCenter = currentBoundsPosition + currentParentPosition;
            return new Bounds(currentBoundsCenter, _bounds.size);
        }
    }

    public float heightDelta
    {
        get { return Nodes[1].y - Nodes[0].y; }
    }

    float CalculateProgress(Vector3 worldPos)
    {
        var transformMatrix = this.transform.localToWorldMatrix;
        var start = transformMatrix.MultiplyPoint3x4(Nodes[0]).x;
        var end = transform.localToWorldMatrix.MultiplyPoint3x4(Nodes[1]).x;
        // Uses X only. For example, a start x of 10, an end x of 30 and a position x of 25 give
        // 0.75. Results can fall outside 0 to 1, and equal end x values give infinity or NaN.
        return (worldPos.x - start) / (end - start);
    }

    public bool CheckHalfWay(Vector3 worldPos, out float progress)
    {
        progress = CalculateProgress(worldPos);
        var isPastHalfWay = progress > 0.5f;
        if (IsHalfWay != isPastHalfWay)
        {
            IsHalfWay = isPastHalfWay;
            return true;
        }

        return false;
    }

    public void RecalculateBounds()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (colliders.Length == 0)
            return;
        _bounds = colliders[0].bounds;
        for (int i = 0; i < colliders.Length; i++)
        {
            _bounds.Encapsulate(colliders[i].bounds);
        }

        var boundsCenter = _bounds.center;
        // Only the position is subtracted, so the getter follows moves but not rotation or scale.
        boundsCenter -= transform.position;

        // Raising the center by 500 while the height grows by 1000 keeps the bottom in place and
        // lifts the top by 1000.
        boundsCenter.y += 500f;

        var size = _bounds.size;
        size.x += 50f;
        size.y += 1000f;
        size.z = Mathf.Max(size.z, 25f);

        _bounds.size = size;
        _bounds.center = boundsCenter;
    }

    void OnDrawGizmos()
    {
        var bounds = Bounds;
        Gizmos.DrawWireCube(bounds.center, Bounds.size);
    }
}
