/*
 * Extension helpers that convert between delimited text and arrays: one parses a delimited string
 * into integers, and the other joins any array's elements with a delimiter.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace ExtensionMethods {
	public static class StringExtension {

		/// <summary>
		/// Strips spaces and splits on the delimiter. Entries that fail to parse are dropped, so
		/// "1, x,,3" with "," gives [1,3].
		/// </summary>
		public static int[] ToIntArray (this string curString, string delimiter) {
			// Null or empty input gives an empty array, never null.
			if (string.IsNullOrEmpty(curString)) {
				return new int[0];
			}

			List<int> parsedValues = new List<int>();

			curString = curString.Replace(" ", string.Empty);
			string[] parts = curString.Split(new string[] { delimiter }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++) {
				int intParsed = 0;
				if (!int.TryParse(parts[i], out intParsed)) {
					continue;
				}
				parsedValues.Add(intParsed);
			}

			return parsedValues.ToArray();
		}
	}

	public static class ArrayExtension {

		public static string ToStringNonLinq<T> (this T[] array, string delimiter) {
	
			// A null array gives null and an empty array gives an empty string, so callers can
			// tell the two apart; [1,2,3] with "-" gives "1-2-3".
			if (array == null) {
				return null;
			}

			if (array.Length > 0) {
				StringBuilder sb = new StringBuilder();
				// The first element goes in before the loop so the delimiter lands only between
				// elements.
				sb.Append(array[0]);
				for (int i = 1; i < array.Length; i++) {
					sb.Append(delimiter);
					sb.Append(array[i]);
				}
				return sb.ToString();
			}
			return string.Empty;
		}
	}
}
