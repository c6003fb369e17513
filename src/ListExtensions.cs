/*
 * Adds general helpers to IList<T> for searching, lazy enumeration with indexes, in-place
 * shuffling and sorting, random and end access, index wrapping, comparison and string joining.
 * Random choice uses Unity's generator, while shuffling uses System.Random.
 */
using Random = UnityEngine.Random;
using System;
using System.Collections.Generic;
using System.Linq;

public static class ListExtensions
{
    public static bool ContainsByReference<T>(this IList<T> list, T t) where T : class
    {
        for (int i = 0, arrayLength = list.Count; i < arrayLength; i++)
        {
            // For a class-constrained T, == compares references, so an equal but separate instance
            // is not found.
            if (t == list[i])
                return true;
        }

        return false;
    }

    /// <summary>
    /// Enumerates this list into tuples of (item, index)
    /// </summary>
    public static IEnumerable<(T, int)> Enumerate<T>(this IList<T> list)
    {
        // The count is read once, before the first item is yielded.
        for (int i = 0, length = list.Count; i < length; i++)
            yield return (list[i], i);
    }

    /// <summary>
    /// Shuffles the list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        list.Shuffle(new System.Random());
    }

    /// <summary>
    /// Shuffles the list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, System.Random generator)
    {
        int n = list.Count;

        // Fisher–Yates: k is drawn from 0 to n−1 before n shrinks, so any item, including the one
        // already in the last open slot, can land there. With 3 items, slot 2 swaps with one of
        // 0–2, then slot 1 with one of 0–1.
        while (n > 1)
        {
            int k = generator.Next(n);
            n--;
            T tmp = list[k];
            list[k] = list[n];
            list[n] = tmp;
        }
    }

    public static void Swap<T>(this IList<T> list, int index1, int index2)
    {
        T temp = list[index1];
        list[index1] = list[index2];
        list[index2] = temp;
    }

    public static T ChooseRandom<T>(this IList<T> list)
    {
        // Unity's integer Range excludes its maximum, so indexes run from 0 to Count−1.
        return list[Random.Range(0, list.Count)];
    }

    public static T Last<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    public static void RemoveLast<T>(this IList<T> list)
    {
        list.RemoveAt(list.Count - 1);
    }

    public static bool RemoveLastOccurrenceOf<T>(this IList<T> list, T item)
    {
        // Scans from the end so only the last equal item is removed.
        for (int index = list.Count - 1; index >= 0; index--)
        {
            if (list[index].Equals(item))
            {
                list.RemoveAt(index);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns an index that can be used to access items in this list.
    /// </summary>
    public static int WrapIndex<T>(this IList<T> list, int index)
    {
        // Example: index −1 with 5 items gives (−1 + 5) % 5 = 4, and index 7 gives 2.
        var length = list.Count;
        // Wraps any index into 0 to Count - 1. An empty list throws division by zero.
        return (index % length + length) % length;
    }

    public static bool SequenceEquals<T>(this IList<T> l1, IList<T> l2)
    {
        // A null list and an empty one count as equal.
        if (l1 == null || l1.Count == 0)
            return l2 == null || l2.Count == 0;

        if (l2 == null || l2.Count == 0)
            return false;

        if (l1.Count != l2.Count)
            return false;

        for (int i = 0; i < l1.Count; i++)
        {
            if (!l1[i].Equals(l2[i]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Rearranges list using a stable insertion sort.
    /// https://en.wikipedia.org/wiki/Insertion_sort
    /// </summary>
    public static void StableInsertionSort<T>(this IList<T> list, Comparison<T> comparison, int length = -1)
    {
        if (length < 0)
            length = list.Count;

        // Only the first length items are sorted. An item moves left only past strictly greater
        // neighbours, so equal items keep their order: [2a, 1, 2b] becomes [1, 2a, 2b].
        for (int i = 1; i < length; i++)
        {
            for (int j = i; (j > 0) && (comparison(list[j], list[j - 1]) < 0); j--)
            {
                var k = j - 1;
                T tmp = list[k];
                list[k] = list[j];
                list[j] = tmp;
            }
        }
    }

    /// <summary>
    /// Inserts an element into a sorted list according to the input comparison (useful to optimize stable insertion sort).
    /// </summary>
    /// <returns>The index at which the element was inserted.</returns>
    public static int InsertSorted<T>(this IList<T> list, T element, Comparison<T> comparison)
    {
        var listCount = list.Count;
        for (int i = 0; i < listCount; i++)
        {
            // The element goes before the first strictly greater item, so it lands after any equal
            // ones and keeps insertion order.
            if (comparison(element, list[i]) < 0)
            {
                list.Insert(i, element);
                return i;
            }
        }

        list.Add(element);
        return listCount;
    }

    public static bool IsSorted<T>(this IList<T> list) where T : IComparable
    {
        var count = list.Count;

        if (count == 0)
            return true;

        for (int i = 1; i < count; ++i)
        {
            // Sorted here means nondecreasing, so equal neighbours pass.
            if (list[i].CompareTo(list[i - 1]) < 0)
                return false;
        }

        return true;
    }

    public static string ToStringAllElements<T>(this IList<T> list, string separator = ", ", Func<T, string> mapper = null)
    {
        if (mapper == null)
            mapper = item => item.ToString();

        var strings = new List<string>(list.Count);

        for (int i = 0; i < list.Count; i++)
            strings.Add(mapper(list[i]));

        return string.Join(separator, strings);
    }
}
