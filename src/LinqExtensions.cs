/*
 * Extension methods that reimplement common LINQ operations (search, filter, project, set
 * difference, intersection, distinct) and shuffling with plain loops over IEnumerable, List and
 * array sources. Methods named without a suffix and returning IEnumerable are lazy iterators,
 * while the List and Array variants run the loop at once and return a new collection. Comparisons
 * use each element's Equals, so a null element of reference type throws when it is the receiver.
 * The shuffle helpers all run the same in-place swap loop, either on the caller's collection or on
 * a fresh copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class LinqExtensions
{
    public static bool Contains<T>(this IEnumerable<T> list, T item)
    {
        foreach (T listItem in list)
        {
            // Calls Equals on the searched item, not on the list element, so a null reference-type
            // item throws even when the sequence is empty? No: an empty sequence never enters the
            // loop and returns false first.
            if (item.Equals(listItem))
                return true;
        }

        return false;
    }

    public static T FindSafe<T>(this IEnumerable<T> list, Func<T, bool> predicate)
    {
        foreach (T item in list)
        {
            if (predicate(item))
                return item;
        }

        // A miss returns default(T), so a found element equal to default looks the same as no
        // match; TryFindSafe separates the two cases.
        return default(T);
    }

    public static bool TryFindSafe<T>(this IEnumerable<T> list, Func<T, bool> predicate, out T foundItem)
    {
        foreach (T item in list)
        {
            if (predicate(item))
            {
                foundItem = item;
                return true;
            }
        }

        foundItem = default(T);
        return false;
    }

    public static bool AnySafe<T>(this IEnumerable<T> list, Func<T, bool> predicate)
    {
        foreach (T item in list)
        {
            if (predicate(item))
                return true;
        }

        return false;
    }

    public static bool AnySafe<T>(this IEnumerable<T> list)
    {
        // Count() walks the whole sequence unless it is a collection with a stored count, rather
        // than stopping at the first element.
        return list.Count() > 0;
    }

    public static int CountSafe<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
        int count = 0;

        foreach (T item in enumerable)
        {
            if (predicate(item))
                count++;
        }

        return count;
    }

    public static T[] ToArraySafe<T>(this IEnumerable<T> enumerable)
    {
        // The sequence is enumerated twice, once to size the array and once to fill it, so both
        // passes must yield the same number of items.
        T[] array = new T[enumerable.Count()];
        int index = 0;

        foreach (T item in enumerable)
        {
            array[index++] = item;
        }

        return array;
    }

    public static List<T> ToListSafe<T>(this IEnumerable<T> enumerable)
    {
        return new List<T>(enumerable);
    }


    public static IEnumerable<T> ExceptSafe<T>(this IEnumerable<T> enumerable, IEnumerable<T> comparison)
    {
        foreach (T item in enumerable) 
        {
            // Membership is tested with this class's Contains, one linear scan of comparison per
            // item, so cost grows with the product of the two lengths.
            if (comparison.Contains(item))
                continue;

            yield return item;
        }
    }

    public static List<T> ExceptSafeList<T>(this IEnumerable<T> enumerable, IEnumerable<T> comparison)
    {
        List<T> result = new List<T>();

        foreach (T item in enumerable)
        {
            if (comparison.Contains(item))
                continue;

            result.Add(item);
        }

        return result;
    }

    public static IEnumerable<T2> SelectSafe<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> selector)
    {
        foreach (T item in enumerable)
        {
            yield return selector(item);
        }
    }

    public static List<T2> SelectSafeList<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> selector)
    {
        List<T2> result = new List<T2>();

        foreach (T item in enumerable)
        {
            result.Add(selector(item));
        }

        return result;
    }

    public static T2[] SelectSafeArray<T, T2>(this IEnumerable<T> enumerable, Func<T, T2> selector)
    {
        // Same two-pass sizing as ToArraySafe; the selector runs only in the second pass, once per
        // element.
        T2[] result = new T2[enumerable.Count()];
        int index = 0;

        foreach (T item in enumerable)
        {
            result[index++] = selector(item);
        }

        return result;
    }


    public static void Shuffle<T>(this List<T> list)
    {
        list.Shuffle(new Random());
    }

    public static void Shuffle<T>(this List<T> list, Random rng)
    {
        list.ShuffleIterator(rng);
    }

    /// <summary>
    /// Swap loop where position i takes an element drawn from the not-yet-placed range; Next's
    /// upper bound is exclusive, so for 3 items the first pick is index 0, 1 or 2 and the last pick
    /// can only be i itself.
    /// </summary>
    private static void ShuffleIterator<T>(this List<T> list, Random rng)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int randomIndex = rng.Next(i, list.Count);
            T temp = list[randomIndex];
            list[randomIndex] = list[i];
            list[i] = temp;
        }
    }


    public static void Shuffle<T>(this T[] array)
    {
        array.Shuffle(new Random());
    }

    public static void Shuffle<T>(this T[] array, Random rng)
    {
        array.ShuffleIterator(rng);
    }

    private static void ShuffleIterator<T>(this T[] array, Random rng)
    {
        // Count() here is evaluated on every iteration; the array length never changes during the
        // loop, so the bounds stay fixed.
        for (int i = 0; i < array.Count(); i++)
        {
            int randomIndex = rng.Next(i, array.Count());
            T temp = array[randomIndex];
            array[randomIndex] = array[i];
            array[i] = temp;
        }
    }


    public static List<T> ShuffleList<T>(this IEnumerable<T> enumerable)
    {
        return enumerable.ShuffleList(new Random());
    }

    public static List<T> ShuffleList<T>(this IEnumerable<T> enumerable, Random rng)
    {
        return enumerable.ShuffleIteratorList(rng);
    }

    private static List<T> ShuffleIteratorList<T>(this IEnumerable<T> enumerable, Random rng)
    {
        // Works on a copy, so the source sequence is left in its original order.
        List<T> result = enumerable.ToListSafe();

        for (int i = 0; i < result.Count; i++)
        {
            int randomIndex = rng.Next(i, result.Count);
            T temp = result[randomIndex];
            result[randomIndex] = result[i];
            result[i] = temp;
        }

        return result;
    }
    

    public static T[] ShuffleArray<T>(this IEnumerable<T> enumerable)
    {
        return enumerable.ShuffleArray(new Random());
    }

    public static T[] ShuffleArray<T>(this IEnumerable<T> enumerable, Random rng)
    {
        return enumerable.ShuffleIteratorArray(rng);
    }

    private static T[] ShuffleIteratorArray<T>(this IEnumerable<T> enumerable, Random rng)
    {
        // ToArraySafe makes the copy that is shuffled, leaving the source untouched.
        T[] result = enumerable.ToArraySafe();

        for (int i = 0; i < result.Count(); i++)
        {
            int randomIndex = rng.Next(i, result.Count());
            T temp = result[randomIndex];
            result[randomIndex] = result[i];
            result[i] = temp;
        }

        return result;
    }


    public static IEnumerable<T> WhereSafe<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
        foreach (T item in enumerable)
        {
            if (!predicate(item))
                continue;

            yield return item;
        }
    }

    public static List<T> WhereSafeList<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
        List<T> result = new List<T>();

        foreach (T item in enumerable)
        {
            if (!predicate(item))
                continue;

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// An element is skipped when an equal one appears later, so the last occurrence of each value
    /// is kept: [a, b, a] yields b then a.
    /// </summary>
    public static IEnumerable<T> DistinctSafe<T>(this T[] enumerable)
    {
        for (int i = 0; i < enumerable.Count(); i++)
        {
            bool found = false;

            for (int j = i + 1; j < enumerable.Count(); j++)
            {
                if (!enumerable[i].Equals(enumerable[j]))
                    continue;

                found = true;
                break;
            }

            if (found)
                continue;

            yield return enumerable[i];
        }
    }

    /// <summary>
    /// Lazy, and reads the list by index as it is enumerated, so changes to the list before or
    /// during enumeration show up in the output.
    /// </summary>
    public static IEnumerable<T> DistinctSafe<T>(this List<T> enumerable)
    {
        for (int i = 0; i < enumerable.Count; i++)
        {
            bool found = false;

            for (int j = i + 1; j < enumerable.Count; j++)
            {
                if (!enumerable[i].Equals(enumerable[j]))
                    continue;

                found = true;
                break;
            }

            if (found)
                continue;

            yield return enumerable[i];
        }
    }

    /// <summary>
    /// Same keep-last-occurrence rule as DistinctSafe, but the result is built at once into a new
    /// list.
    /// </summary>
    public static List<T> DistinctSafeList<T>(this List<T> enumerable)
    {
        List<T> result = new List<T>();

        for (int i = 0; i < enumerable.Count; i++)
        {
            bool found = false;

            for (int j = i + 1; j < enumerable.Count; j++)
            {
                if (!enumerable[i].Equals(enumerable[j]))
                    continue;

                found = true;
                break;
            }

            if (found)
                continue;

            result.Add(enumerable[i]);
        }

        return result;
    }

    /// <summary>
    /// Unlike the IEnumerable overload, this one removes duplicates first, so [1, 1, 2] minus [2]
    /// gives [1]; two List arguments select this overload.
    /// </summary>
    public static List<T> ExceptSafeList<T>(this List<T> enumerable, List<T> other)
    {
        List<T> result = new List<T>();
        IEnumerable<T> distinct = enumerable.DistinctSafe();

        foreach (T item in distinct)
        {
            // This is List's own Contains, which takes precedence over the extension method.
            if (other.Contains(item))
                continue;

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// Keeps each element of the first list, in its order and with its repeats, whenever any equal
    /// element exists in other: [1, 1, 2] with [1] gives [1, 1].
    /// </summary>
    public static List<T> IntersectSafeList<T>(this List<T> enumerable, List<T> other)
    {
        List<T> result = new List<T>();

        foreach (T item in enumerable)
        {
            foreach (T otherItem in other)
            {
                if (!item.Equals(otherItem))
                    continue;

                result.Add(item);
                // Stops at the first match so one element of the first list is added at most once,
                // however many equal items other holds.
                break;
            }
        }

        return result;
    }
}
