/*
 * Helpers for reading text values: a case-insensitive "true" check and a comma split that trims
 * whitespace from each piece.
 */
using System;
using UnityEngine;

public static class StringExtensions
{
    public const string TRUE_VALUE = "true";
    public const char SPLIT_CHAR = ',';

    public static bool ConvertToBool(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return false;

        // Any other text, such as "yes" or "1", gives false.
        if (value.ToLowerInvariant() != TRUE_VALUE)
        {
            return false;
        }
        return true;
    }

    public static string[] DatasheetSplit(this string value)
    {
        var parts = value.Split(SPLIT_CHAR);

        for(int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }

        return parts;
    }
}
