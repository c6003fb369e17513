/*
 * Extension methods that give any IEnumerable list-style operations: mapping, filtering, slicing,
 * folding, scanning, summing, finding extremes and zipping. Methods that return IEnumerable are
 * iterators and run only when enumerated, while All, Any, Null, Length, Head, Max, Min, Fold and
 * Sum consume the sequence at once. Head, Tail, Max, Min, Fold1 and Scan1 read the first element
 * through an explicit enumerator and then continue with that same enumerator, so the sequence is
 * walked once. Results can be chained, for example Cycle followed by Take to bound an endless
 * sequence.
 */
using System;
using System.Collections.Generic;

namespace Functional
{

	public static class FunctionalExtensions
	{

		public static IEnumerable<R> Map<T, R>(this IEnumerable<T> seq, Func<T, R> fun)
		{
			foreach (T item in seq) {
				yield return fun(item);
			}
		}

		public static IEnumerable<T> Filter<T>(this IEnumerable<T> seq, Func<T, bool> fun)
		{
			foreach (T item in seq) {
				if (fun(item)) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns false at the first item failing fun without reading further; an empty sequence
		/// gives true.
		/// </summary>
		public static bool All<T>(this IEnumerable<T> seq, Func<T, bool> fun)
		{
			foreach (T item in seq) {
				if (!fun(item)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Stops at the first match; an empty sequence gives false.
		/// </summary>
		public static bool Any<T>(this IEnumerable<T> seq, Func<T, bool> fun)
		{
			foreach (T item in seq) {
				if (fun(item)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Enumerates seq again on each pass and never ends by itself, so the caller must stop it,
		/// for example with Take.
		/// </summary>
		public static IEnumerable<T> Cycle<T>(this IEnumerable<T> seq)
		{
			while (true) {
				foreach (T item in seq) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// Cycle over [1, 2] with count 2 yields 1, 2, 1, 2; a count of zero or less yields
		/// nothing.
		/// </summary>
		public static IEnumerable<T> Cycle<T>(this IEnumerable<T> seq, int count)
		{
			for (; count > 0; count--) {
				foreach (T item in seq) {
					yield return item;
				}
			}
		}

		public static IEnumerable<T> Append<T>(this IEnumerable<T> seq1, IEnumerable<T> seq2)
		{
			foreach (T item in seq1) {
				yield return item;
			}
			foreach (T item in seq2) {
				yield return item;
			}
		}

		public static IEnumerable<T> Append<T>(this IEnumerable<T> seq1, params T[] seq2)
		{
			foreach (T item in seq1) {
				yield return item;
			}
			foreach (T item in seq2) {
				yield return item;
			}
		}

		/// <summary>
		/// The receiver's items come first, then each of otherSeqs in argument order.
		/// </summary>
		public static IEnumerable<T> Concat<T>(this IEnumerable<T> seq, params IEnumerable<T>[] otherSeqs)
		{
			foreach (T item in seq) {
				yield return item;
			}

			foreach (IEnumerable<T> s in otherSeqs) {
				foreach (T item in s) {
					yield return item;
				}
			}
		}

		/// <summary>
		/// fun is applied the same way to items of seq and of every entry in otherSeqs.
		/// </summary>
		public static IEnumerable<R> ConcatMap<T, R>(this IEnumerable<T> seq, Func<T, R> fun, params IEnumerable<T>[] otherSeqs)
		{
			foreach (T item in seq) {
				yield return fun(item);
			}

			foreach (IEnumerable<T> s in otherSeqs) {
				foreach (T item in s) {
					yield return fun(item);
				}
			}
		}

		/// <summary>
		/// Reads at most one element, so it stays cheap even on a long or endless sequence; true
		/// means empty.
		/// </summary>
		public static bool Null<T>(this IEnumerable<T> seq)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				return iter.MoveNext() == false;
			}
		}

		/// <summary>
		/// Walks the whole sequence, so it never returns on an endless one.
		/// </summary>
		public static int Length<T>(this IEnumerable<T> seq)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				int count = 0;
				while (iter.MoveNext()) {
					count++;
				}
				return count;
			}
		}

		public static IEnumerable<T> Reverse<T>(this IEnumerable<T> seq)
		{
			if (seq.GetType() == typeof(IList<T>)) {
				IList<T> list = (IList<T>) seq;
				for (int i = list.Count - 1; i >= 0; i--) {
					yield return list[i];
				}
			} else {
				// This branch buffers every element into a List before yielding the last one
				// first, so nothing comes out until the source is exhausted.
				using (IEnumerator<T> iter = seq.GetEnumerator()) {
					List<T> list = new List<T>();
					while (iter.MoveNext()) {
						list.Add(iter.Current);
					}
					for (int i = list.Count - 1; i >= 0; i--) {
						yield return list[i];
					}
				}
			}
		}

		/// <summary>
		/// The sequence is expected to hold at least one element; the first one's value is returned
		/// and the enumerator is disposed at once.
		/// </summary>
		public static T Head<T>(this IEnumerable<T> seq)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				return iter.Current;
			}
		}

		public static IEnumerable<T> Tail<T>(this IEnumerable<T> seq)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				// This first MoveNext drops the head, and the loop yields the rest, so [1, 2, 3]
				// gives 2, 3.
				iter.MoveNext();
				while (iter.MoveNext()) {
					yield return iter.Current;
				}
			}
		}

		public static IEnumerable<T> Take<T>(this IEnumerable<T> seq, int count)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				// count is tested before MoveNext, so once count items are out the source is not
				// advanced again; Take(3) on an endless sequence ends after three items.
				while (count-- > 0 && iter.MoveNext()) {
					yield return iter.Current;
				}
			}
		}

		public static IEnumerable<T> TakeWhile<T>(this IEnumerable<T> seq, Func<T, bool> fun)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				// Ends at the first item failing fun and drops that item; later items that would
				// pass are not yielded.
				while (iter.MoveNext() && fun(iter.Current)) {
					yield return iter.Current;
				}
			}
		}

		public static IEnumerable<T> Skip<T>(this IEnumerable<T> seq, int count)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				while (count-- > 0 && iter.MoveNext()) ;
				// The empty loop above moves past count items or to the end; Skip(2) over [1, 2,
				// 3, 4] yields 3, 4, and a count larger than the length yields nothing.
				while (iter.MoveNext()) {
					yield return iter.Current;
				}
			}
		}

		public static IEnumerable<T> SkipWhile<T>(this IEnumerable<T> seq, Func<T, bool> fun)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				// hasCurrent records whether the skip loop stopped on an item that failed fun or
				// ran out; only in the first case is that item yielded before the rest, so
				// skipping x < 3 over [1, 2, 5, 1] yields 5, 1.
				bool hasCurrent;
				while ((hasCurrent = iter.MoveNext()) && fun(iter.Current)) ;
				if (hasCurrent) {
					yield return iter.Current;
				}
				while (iter.MoveNext()) {
					yield return iter.Current;
				}
			}
		}

		/// <summary>
		/// Expects at least one element to seed max; because the comparison is strict, the first of
		/// several equal maxima is kept.
		/// </summary>
		public static T Max<T>(this IEnumerable<T> seq) where T : IComparable<T>
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T max = iter.Current;
				while (iter.MoveNext()) {
					T value = iter.Current;
					if (max.CompareTo(value) < 0) {
						max = value;
					}
				}
				return max;
			}
		}

		/// <summary>
		/// fun is called once per item; the item, not its key, is returned, and ties keep the
		/// earlier item.
		/// </summary>
		public static T MaxBy<T, R>(this IEnumerable<T> seq, Func<T, R> fun) where R : IComparable<R>
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T max = iter.Current;
				R maxFunResult = fun(iter.Current);
				while (iter.MoveNext()) {
					T newItem = iter.Current;
					R newFunResult = fun(newItem);
					if (maxFunResult.CompareTo(newFunResult) < 0) {
						maxFunResult = newFunResult;
						max = newItem;
					}
				}
				return max;
			}
		}

		/// <summary>
		/// Works like Max with the comparison reversed; the earliest of several equal minima is
		/// kept.
		/// </summary>
		public static T Min<T>(this IEnumerable<T> seq) where T : IComparable<T>
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T min = iter.Current;
				while (iter.MoveNext()) {
					T value = iter.Current;
					if (min.CompareTo(value) > 0) {
						min = value;
					}
				}
				return min;
			}
		}

		public static T MinBy<T, R>(this IEnumerable<T> seq, Func<T, R> fun) where R : IComparable<R>
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T min = iter.Current;
				R minFunResult = fun(iter.Current);
				while (iter.MoveNext()) {
					T newItem = iter.Current;
					R newFunResult = fun(newItem);
					if (minFunResult.CompareTo(newFunResult) > 0) {
						minFunResult = newFunResult;
						min = newItem;
					}
				}
				return min;
			}
		}

		/// <summary>
		/// Folds from the left: subtracting over [1, 2, 3] from 0 gives ((0 - 1) - 2) - 3 = -6, and
		/// empty input returns startValue.
		/// </summary>
		public static R Fold<T, R>(this IEnumerable<T> seq, Func<R, T, R> fun, R startValue)
		{
			R accumulatedValue = startValue;
			foreach (T item in seq) {
				accumulatedValue = fun(accumulatedValue, item);
			}
			return accumulatedValue;
		}

		/// <summary>
		/// Seeds with the first element instead of a start value, so fun sees only items of seq; it
		/// expects a non-empty sequence.
		/// </summary>
		public static T Fold1<T>(this IEnumerable<T> seq, Func<T, T, T> fun)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T accumulatedValue = iter.Current;
				while (iter.MoveNext()) {
					accumulatedValue = fun(accumulatedValue, iter.Current);
				}
				return accumulatedValue;
			}
		}

		/// <summary>
		/// Yields every running value including startValue first, so n items give n + 1 outputs:
		/// summing [1, 2, 3] from 0 yields 0, 1, 3, 6.
		/// </summary>
		public static IEnumerable<R> Scan<T, R>(this IEnumerable<T> seq, Func<R, T, R> fun, R startValue)
		{
			R accumulatedValue = startValue;
			yield return accumulatedValue;
			foreach (T item in seq) {
				accumulatedValue = fun(accumulatedValue, item);
				yield return accumulatedValue;
			}
		}

		/// <summary>
		/// Like Scan but seeded with the first element, which is yielded unchanged: summing [1, 2,
		/// 3] yields 1, 3, 6.
		/// </summary>
		public static IEnumerable<T> Scan1<T>(this IEnumerable<T> seq, Func<T, T, T> fun)
		{
			using (IEnumerator<T> iter = seq.GetEnumerator()) {
				iter.MoveNext();
				T accumulatedValue = iter.Current;
				yield return accumulatedValue;
				while (iter.MoveNext()) {
					accumulatedValue = fun(accumulatedValue, iter.Current);
					yield return accumulatedValue;
				}
			}
		}

		/// <summary>
		/// Adds in sequence order; with float rounding the result can depend on that order.
		/// </summary>
		public static float Sum(this IEnumerable<float> seq)
		{
			float sum = 0.0f;
			foreach (float item in seq) {
				sum += item;
			}
			return sum;
		}

		public static int Sum(this IEnumerable<int> seq)
		{
			int sum = 0;
			foreach (int item in seq) {
				sum += item;
			}
			return sum;
		}

		public static float Sum<T>(this IEnumerable<T> seq, Func<T, float> fun)
		{
			float sum = 0.0f;
			foreach (T item in seq) {
				sum += fun(item);
			}
			return sum;
		}

		public static int Sum<T>(this IEnumerable<T> seq, Func<T, int> fun)
		{
			int sum = 0;
			foreach (T item in seq) {
				sum += fun(item);
			}
			return sum;
		}

		/// <summary>
		/// Stops with the shorter sequence; seq1 is advanced before seq2 is checked, so when seq2
		/// runs out one extra item of seq1 has already been read.
		/// </summary>
		public static IEnumerable<Tuple<T1, T2>> Zip<T1, T2>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2) 
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					while (iter1.MoveNext() && iter2.MoveNext()) {
						yield return new Tuple<T1, T2>(iter1.Current, iter2.Current);
					}
				}
			}
		}

		/// <summary>
		/// Same pairing as Zip, but fun combines each pair instead of building a Tuple.
		/// </summary>
		public static IEnumerable<R> ZipWith<T1, T2, R>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, Func<T1, T2, R> fun)
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					while (iter1.MoveNext() && iter2.MoveNext()) {
						yield return fun(iter1.Current, iter2.Current);
					}
				}
			}
		}

		/// <summary>
		/// Same rule as Zip for three sequences: it ends as soon as any one runs out, and earlier
		/// enumerators may have moved one item further.
		/// </summary>
		public static IEnumerable<Tuple<T1, T2, T3>> Zip3<T1, T2, T3>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, IEnumerable<T3> seq3) 
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					using (IEnumerator<T3> iter3 = seq3.GetEnumerator()) {
						while (iter1.MoveNext() && iter2.MoveNext() && iter3.MoveNext()) {
							yield return new Tuple<T1, T2, T3>(iter1.Current, iter2.Current, iter3.Current);
						}
					}
				}
			}
		}

		public static IEnumerable<R> ZipWith3<T1, T2, T3, R>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, IEnumerable<T3> seq3, Func<T1, T2, T3, R> fun)
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					using (IEnumerator<T3> iter3 = seq3.GetEnumerator()) {
						while (iter1.MoveNext() && iter2.MoveNext() && iter3.MoveNext()) {
							yield return fun(iter1.Current, iter2.Current, iter3.Current);
						}
					}
				}
			}
		}

		public static IEnumerable<Tuple<T1, T2, T3, T4>> Zip4<T1, T2, T3, T4>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, IEnumerable<T3> seq3, IEnumerable<T4> seq4) 
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					using (IEnumerator<T3> iter3 = seq3.GetEnumerator()) {
						using (IEnumerator<T4> iter4 = seq4.GetEnumerator()) {
							while (iter1.MoveNext() && iter2.MoveNext() && iter3.MoveNext() && iter4.MoveNext()) {
								yield return new Tuple<T1, T2, T3, T4>(iter1.Current, iter2.Current, iter3.Current, iter4.Current);
							}
						}
					}
				}
			}
		}

		public static IEnumerable<R> ZipWith4<T1, T2, T3, T4, R>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, IEnumerable<T3> seq3, IEnumerable<T4> seq4, Func<T1, T2, T3, T4, R> fun)
		{
			using (IEnumerator<T1> iter1 = seq1.GetEnumerator()) {
				using (IEnumerator<T2> iter2 = seq2.GetEnumerator()) {
					using (IEnumerator<T3> iter3 = seq3.GetEnumerator()) {
						using (IEnumerator<T4> iter4 = seq4.GetEnumerator()) {
							while (iter1.MoveNext() && iter2.MoveNext() && iter3.MoveNext() && iter4.MoveNext()) {
								yield return fun(iter1.Current, iter2.Current, iter3.Current, iter4.Current);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the items into a new List at once, which fixes the results of a lazy chain so it
		/// is not re-run on each enumeration.
		/// </summary>
		public static List<T> ToList<T>(this IEnumerable<T> seq)
		{
			return new List<T>(seq);
		}

	}

}
