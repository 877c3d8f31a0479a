/*
 * List helpers: split a list into fixed-size chunks, check whether an index is valid, and rewrite
 * every element in place through a mapping function.
 */
using System.Collections.Generic;
using System;

namespace ExtensionMethods {

	public static class ListExtension {
	
		public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize) {

			var chunks = new List<List<T>>();
			var i = 0;
			List<T> chunk = new List<T>();
			foreach (T item in source) {
				// i counts the items already in the current chunk and restarts at 1 because the
				// current item opens the new chunk; size 2 over [a,b,c] gives [[a,b],[c]].
				if (i++ == chunkSize)
				{
					chunks.Add(chunk);
					chunk = new List<T>();
					i = 1;
				}
				chunk.Add(item);
			}
			// The last chunk is always added, so an empty source gives one empty chunk.
			chunks.Add(chunk);
			return chunks;
		}


		public static bool IsInRange<T>(this List<T> source, int index) {
			return index < source.Count && index >= 0;
		}


		public static void Manipulate<T>(this IList<T> source, Func<T, T> map) {
			for (int i = 0; i < source.Count; i++) {
				source [i] = map.Invoke (source [i]);
			}
		}
	}
}
