/*
 * Converts between the nine pivot enum values and vectors whose components are -1, 0 or 1, where x
 * runs left to right and y runs top (-1) to bottom (1). For those nine points the two methods are
 * exact inverses. Any other vector maps to Center, and any other enum value maps to the zero
 * vector, which is Center's vector.
 */
using UnityEngine;

public class PivotEnumUtil {
    public static PivotEnum PivotToEnum(Vector2 pivot) {
        // Uses exact float equality, so (0.999, -1) matches nothing.
        if (pivot.x == -1 && pivot.y == -1) return PivotEnum.TopLeft;
        if (pivot.x == 0 && pivot.y == -1) return PivotEnum.Top;
        if (pivot.x == 1 && pivot.y == -1) return PivotEnum.TopRight;
        if (pivot.x == -1 && pivot.y == 0) return PivotEnum.Left;
        if (pivot.x == 0 && pivot.y == 0) return PivotEnum.Center;
        if (pivot.x == 1 && pivot.y == 0) return PivotEnum.Right;
        if (pivot.x == -1 && pivot.y == 1) return PivotEnum.BottomLeft;
        if (pivot.x == 0 && pivot.y == 1) return PivotEnum.Bottom;
        if (pivot.x == 1 && pivot.y == 1) return PivotEnum.BottomRight;
        // Fallback for any off-grid vector, e.g. (0.5, 0.5) gives Center.
        return PivotEnum.Center;
    }

    public static Vector2 EnumToPivot(PivotEnum enumeration) {
        switch (enumeration) {
            case PivotEnum.TopLeft: return new Vector2(-1, -1);
            case PivotEnum.Top: return new Vector2(0, -1);
            case PivotEnum.TopRight: return new Vector2(1, -1);
            case PivotEnum.Left: return new Vector2(-1, 0);
            case PivotEnum.Center: return new Vector2(0, 0);
            case PivotEnum.Right: return new Vector2(1, 0);
            case PivotEnum.BottomLeft: return new Vector2(-1, 1);
            case PivotEnum.Bottom: return new Vector2(0, 1);
            case PivotEnum.BottomRight: return new Vector2(1, 1);
        }

        // Reached only for enum values not listed above.
        return Vector2.zero;
    }
}
