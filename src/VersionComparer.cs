/*
 * Compares dotted version strings part by part as integers, either directly or as an IComparer for
 * sorting.
 */
using System.Collections.Generic;

public class VersionComparer : IComparer<string>
{
    public static int CompareVersions(string primary, string secondary)
    {
        // A null on either side returns 1, even when both are null.
        if (primary == null || secondary == null) return 1;

        // Empty parts are dropped, so "1..2" splits the same as "1.2".
        var primaryParts = primary.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
        var secondaryParts = secondary.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        int primaryParsed;
        int secondaryParsed;

        for (int i = 0; i < primaryParts.Length && i < secondaryParts.Length; i++)
        {
            primaryParsed = 0;
            secondaryParsed = 0;

            // A part that does not parse counts as 0, so "1.x" equals "1.0".
            int.TryParse(primaryParts[i], out primaryParsed);
            int.TryParse(secondaryParts[i], out secondaryParsed);

            if (primaryParsed > secondaryParsed) return 1;
            if (primaryParsed < secondaryParsed) return -1;
        }

        // Only the shared prefix is compared, so "1.2" and "1.2.5" return 0.
        return 0;
    }

    public int Compare(string primary, string secondary) => CompareVersions(primary, secondary);
}
