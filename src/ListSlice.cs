using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///     Provides a way to make a new "List" out of a portion (slice) of an existing list.
///     What makes this class special is that changes made to the ListSlice are also
///     available on the list it was initialized from, and vice-versa.
/// </summary>
public static class ListExtensionsForListSlice
{
    /// <summary>
    /// endIndex is exclusive. GetListSlice(list, 2, 5) views list[2], list[3] and list[4], so Count
    /// is 3.
    /// </summary>
    public static ListSlice<T> GetListSlice<T>(this IList<T> list, int startIndex, int endIndex)
    {
        return new ListSlice<T>(list, startIndex, endIndex);
    }
}

/// <summary>
///     Provides a way to make a new "List" out of a portion (slice) of an existing list.
///     What makes this class special is that changes made to the ListSlice are also
///     available on the list it was initialized from, and vice-versa.
/// </summary>
public class ListSlice<T> : IList<T>
{
    #region "Private variables"

    /// <summary>
    /// The slice keeps a reference to the list, not a copy. Writes through the indexer land in the
    /// backing list.
    /// </summary>
    IList<T> list;
    int startIndex;
    int endIndex;

    #endregion

    #region "Properties"

    ///<summary>Returns the instance from the list specified by index.</summary>
    public T this[int index]
    {
        // Callers must keep index within 0 to Count - 1. Only the backing list checks bounds.
        get { return list[startIndex + index]; }
        set { list[startIndex + index] = value; }
    }

    ///<summary>Returns the number of instances in the list.</summary>
    public int Count
    {
        get { return endIndex - startIndex; }
    }

    ///<summary>Returns a Boolean indicating whether the list is read-only.</summary>
    public bool IsReadOnly
    {
        get { return false; }
    }
    #endregion

    #region "Constructor(s)"
    ///<summary>Constructor - equivalent to call Setup method.</summary>
    public ListSlice(IList<T> list, int startIndex, int endIndex)
    {
        Setup(list, startIndex, endIndex);
    }
    #endregion

    #region "Implementations of IList<T>"
    ///<summary>Sets the properties of the ListSlice based on the passed parameters.</summary>
    public void Setup(IList<T> list, int startIndex, int endIndex)
    {
        // Can re-point an existing slice at another list or range without allocating a new one.
        this.list = list;
        this.startIndex = startIndex;
        this.endIndex = endIndex;
    }

    ///<summary>Calling this method results in a NotSupportedException.</summary>
    public void Add(T item)
    {
        // Add, Clear and Insert throw because the window cannot grow. Removal is the only size
        // change supported.
        throw new NotSupportedException();
    }

    ///<summary>Calling this method results in a NotSupportedException.</summary>
    public void Clear()
    {
        throw new NotSupportedException();
    }

    ///<summary>Returns a Boolean value indicating if the value is included in the enumerator.</summary>
    public bool Contains(T item)
    {
        return (IndexOf(item) != -1);
    }

    ///<summary>Copies the contents of the ListSlice to an array, starting at the specified index.</summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            array[arrayIndex + i] = list[startIndex + i];
        }
    }

    ///<summary>Returns an enumerator for the ListSlice.</summary>
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            yield return list[i];
        }
    }

    ///<summary>Returns the index of the specified value in the ListSlice.</summary>
    public int IndexOf(T item)
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            if (EqualityComparer<T>.Default.Equals(list[i], item))
            {
                // The result is relative to the slice. A match at list[7] in a slice starting at 5
                // gives 2.
                return i - startIndex;
            }
        }
        return -1;
    }

    ///<summary>Calling this method results in a NotSupportedException.</summary>
    public void Insert(int index, T item)
    {
        throw new NotSupportedException();
    }

    ///<summary>
    /// Removes the first occurrence of a specific object value from ListSlice, and ALSO from the list
    /// from which it was initialized.
    /// </summary>
    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index != -1)
        {
            RemoveAt(index);
            return true;
        }
        return false;
    }

    ///<summary>
    /// Removes the structure supporting the ListSlice from the enumerator at the specified index, AND ALSO from
    /// the original list from which the ListSlice was initialized.
    /// </summary>
    public void RemoveAt(int index)
    {
        // Removal shifts later backing items down by one, so endIndex drops to keep the same
        // window. Other slices over the same list are not adjusted.
        list.RemoveAt(startIndex + index);
        endIndex--;
    }

    ///<summary>Returns an enumerator for the ListSlice.</summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            yield return list[i];
        }
    }
    #endregion
}
