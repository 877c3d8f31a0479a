/*
 * Converts Unity colors to Vector4 values in r, g, b, a order, either one color or a whole array.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Vector4 ToVector(this Color c) => new Vector4(c.r, c.g, c.b, c.a);

    public static Vector4[] ToVector(this Color[] c)
    {
        var vectors = new Vector4[c.Length];
        for (var i = 0; i < c.Length; i++)
        {
            vectors[i] = c[i].ToVector();
        }

        return vectors;
    }
}
