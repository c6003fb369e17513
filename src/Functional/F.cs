/*
 * Static generators that build lazy integer, character and repeated-value sequences and join
 * several sequences into one. Each method is an iterator, so no value is produced until the result
 * is enumerated. Repeat(val) has no end of its own and needs a bound, such as Take.
 */
using System;
using System.Collections.Generic;

namespace Functional
{

	public static class F
	{

		public static IEnumerable<T> Id<T>(T value)
		{
			yield return value;
		}

		public static IEnumerable<int> Range(int end)
		{
			for (int i = 0; i < end; i++) {
				yield return i;
			}
		}

		public static IEnumerable<int> Range(int start, int end)
		{
			for (int i = start; i < end; i++) {
				yield return i;
			}
		}

		/// <summary>
		/// For the loop to end, step must be positive; Range(0, 10, 3) yields 0, 3, 6, 9.
		/// </summary>
		public static IEnumerable<int> Range(int start, int end, int step)
		{
			for (int i = start; i < end; i += step) {
				yield return i;
			}
		}

		/// <summary>
		/// The limit end + 1 includes end itself: RangeInclusive(2, 4) yields 2, 3, 4.
		/// </summary>
		public static IEnumerable<int> RangeInclusive(int start, int end)
		{
			for (int i = start, limit = end + 1; i < limit; i++) {
				yield return i;
			}
		}

		public static IEnumerable<int> RangeInclusive(int start, int end, int step)
		{
			for (int i = start, limit = end + 1; i < limit; i += step) {
				yield return i;
			}
		}

		public static IEnumerable<char> CharRange(char start, char end)
		{
			// Counting in int lets end + 1 go past the last char value without wrapping;
			// CharRange('a', 'c') yields a, b, c.
			for (int i = start, limit = end + 1; i < limit; i++) {
				yield return (char) i;
			}
		}

		public static IEnumerable<T> Repeat<T>(T val)
		{
			while (true) {
				yield return val;
			}
		}

		public static IEnumerable<T> Repeat<T>(T val, int count)
		{
			for (; count > 0; count--) {
				yield return val;
			}
		}

		public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] seqs)
		{
			foreach (IEnumerable<T> s in seqs) {
				foreach (T item in s) {
					yield return item;
				}
			}
		}

		public static IEnumerable<R> ConcatMap<T, R>(Func<T, R> fun, params IEnumerable<T>[] seqs)
		{
			foreach (IEnumerable<T> s in seqs) {
				foreach (T item in s) {
					yield return fun(item);
				}
			}
		}

	}

}
