using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace StringExt
{
    public static class StringUtil
    {
        /// <summary>
        /// Returns false for a null str, but a null startsWith throws on its Length.
        /// </summary>
        public static bool StartsWithFast(this string str, string startsWith)
        {
            if (str == null)
            {
                return false;
            }

            int substrCharCounter = startsWith.Length;

            // A prefix longer than the string can never match, so this also keeps the indexing
            // below in range.
            if (str.Length >= substrCharCounter == false)
            {
                return false;
            }

            // Scan the string (backwards) against the charactor substring.
            while ((--substrCharCounter >= 0) && (str[substrCharCounter] == startsWith[substrCharCounter]))
            {
            }

            // Determine if the loop terminated due to all the chars being scanned/matched against the substring.
            return substrCharCounter == -1;
        }

        // Here the first string will be converted to upper so when iterating it the
        // ToUpper method will only be performed once instead of continously for
        // each character iteration.
        public static bool StartsWithFast(this string str, string startsWith, bool ignoreCase)
        {
            if (str == null)
            {
                return false;
            }

            int subStrLength = startsWith.Length;

            // The length check runs before upper-casing, so it compares the original lengths.
            if (str.Length < subStrLength)
            {
                return false;
            }

            string compared;
            if (ignoreCase)
            {
                compared = str.ToUpper();
                startsWith = startsWith.ToUpper();
            }
            else
            {
                compared = str;
            }

            for (int i = 0; i < subStrLength; i++)
            {
                if (compared[i] != startsWith[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null str; an empty endsWith gives subStrLength -1, skips the loop
        /// and returns true.
        /// </summary>
        public static bool EndsWithFast(this string str, string endsWith)
        {
            if (str == null)
            {
                return false;
            }

            // Both values are last indices, e.g. "ride" with "de" gives 3 and 1, so the first pair
            // compared is str[3] and endsWith[1].
            int subStrLength = endsWith.Length - 1;
            int strIndex = str.Length - 1;
            if (strIndex < subStrLength)
            {
                return false;
            }

            // Scan the string (backwards) against the charactor substring.
            while (subStrLength >= 0)
            {
                if (str[strIndex] != endsWith[subStrLength])
                {
                    return false;
                }

                strIndex--;
                subStrLength--;
            }

            // Determine if the loop terminated due to all the chars being scanned/matched against the substring.
            return true;
        }

        // here the first string will be converted to upper so when iterating it the
        // ToUpper method will only be performed once instead of continously for
        // each character iteration.
        public static bool EndsWithFast(this string str, string endsWith, bool ignoreCase)
        {
            if (str == null)
            {
                return false;
            }

            int subStrLength = endsWith.Length - 1;
            int strIndex = str.Length - 1;
            if (strIndex < subStrLength)
            {
                return false;
            }

            string compared;
            if (ignoreCase)
            {
                compared = str.ToUpper();
                endsWith = endsWith.ToUpper();
            }
            else
            {
                compared = str;
            }

            // Scan the string (backwards) against the charactor substring.
            while (subStrLength >= 0)
            {
                if (compared[strIndex] != endsWith[subStrLength])
                {
                    return false;
                }

                strIndex--;
                subStrLength--;
            }

            // Determine if the loop terminated due to all the chars being scanned/matched against the substring.
            return true;
        }
    }

    public static class ObscuredStringUtil
    {
        /// <summary>
        /// The protected string is converted to a plain string first, and the plain overload then
        /// does the compare.
        /// </summary>
        public static bool StartsWithFast(this ObscuredString str, string startsWith)
        {
            string plain = str;
            return plain.StartsWithFast(startsWith);
        }

        public static bool StartsWithFast(this ObscuredString str, string startsWith, bool ignoreCase)
        {
            string plain = str;
            return plain.StartsWithFast(startsWith, ignoreCase);
        }

        public static bool EndsWithFast(this ObscuredString str, string endsWith)
        {
            string plain = str;
            return plain.EndsWithFast(endsWith);
        }

        public static bool EndsWithFast(this ObscuredString str, string endsWith, bool ignoreCase)
        {
            string plain = str;
            return plain.EndsWithFast(endsWith, ignoreCase);
        }
    }
}
