/*
 * Represents a key combination as an ordered list of key codes, hashed and compared by content and
 * order so equal combinations match as dictionary keys. Get reports whether every key is held, and
 * GetDown reports the frame the last key goes down while all are held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct KeySet : IEquatable<KeySet>
{
    public List<KeyCode> Keys;

    public KeySet(List<KeyCode> keys)
    {
        Keys = keys;
    }

    public override int GetHashCode()
    {
        var hash = 17;

        foreach (var key in Keys)
        {
            // Order matters here: [A, B] and [B, A] hash differently, which agrees with
            // ListsAreEqual comparing position by position.
            hash = hash * 23 + key.GetHashCode();
        }

        return hash;
    }

    public override bool Equals(object other)
    {
        return other is KeySet && Equals((KeySet) other);
    }

    public bool Equals(KeySet other)
    {
        return ListsAreEqual(Keys, other.Keys);
    }

    public bool Get()
    {
        foreach (var key in Keys)
        {
            if (!UnityService.GetKey(key))
            {
                return false;
            }
        }

        return true;
    }

    public bool GetDown()
    {
        return UnityService.GetKeyDown(Keys[Keys.Count - 1]) && Get();
    }

    static bool ListsAreEqual(List<KeyCode> a, List<KeyCode> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }

        for (var i = 0; i < a.Count; i++)
        {
            if (!a[i].Equals(b[i]))
            {
                return false;
            }
        }

        return true;
    }
}
