/*
 * Fixed-size lists of three and five items kept in separate struct fields instead of an array. Add
 * fills slots in order using the count, Get reads by index, Contains checks only filled slots, and
 * Clear resets the count and can also wipe the slots.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Being a struct, a copy made by assignment or returned from a property has its own count and
/// slots, so Add or Clear on that copy leaves the original unchanged.
/// </summary>
public struct List3<T>
{
    private T value1;
    private T value2;
    private T value3;
    private int count;
    public int Count
    {
        get
        {
            return this.count;
        }
    }
    public bool IsFull
    {
        get
        {
            return count == 3;
        }
    }

    /// <summary>
    /// Maps index 0 to 2 onto the three slots without checking Count, so an index in range but past
    /// Count returns whatever that slot still holds; any other index returns default(T).
    /// </summary>
    public T Get(int index)
    {
        if (index == 0)
        {
            return this.value1;
        }

        if (index == 1)
        {
            return this.value2;
        }

        if (index == 2)
        {
            return this.value3;
        }

        return default(T);
    }

    public void Add(T toAdd)
    {
        // Count is raised first and then picks the slot: on an empty list it becomes 1 and the
        // value goes to value1, and on the third Add it becomes 3 and fills value3.
        count++;

        if (this.count == 1)
        {
            this.value1 = toAdd;
            return;
        }

        if (this.count == 2)
        {
            this.value2 = toAdd;
            return;
        }

        if (this.count == 3)
        {
            this.value3 = toAdd;
            return;
        }            
    }

    public void Clear(bool deepClear = false)
    {
        this.count = 0;
        // A shallow clear only resets Count and leaves old values where Get can still read them;
        // deepClear also overwrites them with default(T).
        if (!deepClear) return;
        this.value1 = default(T);
        this.value2 = default(T);
        this.value3 = default(T);
    }

    public bool Contains(T toCompare)
    {
        // Only slots below Count are compared, with the default equality comparer for T, so values
        // left by a shallow clear never match.
        if (this.count >= 1 && EqualityComparer<T>.Default.Equals(this.value1, toCompare)) return true;
        if (this.count >= 2 && EqualityComparer<T>.Default.Equals(this.value2, toCompare)) return true;
        if (this.count == 3 && EqualityComparer<T>.Default.Equals(this.value3, toCompare)) return true;        
        return false;
    }
}

/// <summary>
/// Same layout and rules as List3, widened to five slots, with IsFull at Count 5.
/// </summary>
public struct List5<T>
{
    private T value1;
    private T value2;
    private T value3;
    private T value4;
    private T value5;
    private int count;
    public int Count
    {
        get
        {
            return this.count;
        }
    }
    public bool IsFull
    {
        get
        {
            return count == 5;
        }
    }

    public T Get(int index)
    {
        if (index == 0)
        {
            return this.value1;
        }

        if (index == 1)
        {
            return this.value2;
        }

        if (index == 2)
        {
            return this.value3;
        }

        if (index == 3)
        {
            return this.value4;
        }

        if (index == 4)
        {
            return this.value5;
        }

        return default(T);
    }

    public void Add(T toAdd)
    {
        count++;

        if (this.count == 1)
        {
            this.value1 = toAdd;
            return;
        }

        if (this.count == 2)
        {
            this.value2 = toAdd;
            return;
        }

        if (this.count == 3)
        {
            this.value3 = toAdd;
            return;
        }

        if (this.count == 4)
        {
            this.value4 = toAdd;
            return;
        }

        if (this.count == 5)
        {
            this.value5 = toAdd;
            return;
        }
    }

    public void Clear(bool deepClear = false)
    {
        this.count = 0;
        if (!deepClear) return;
        this.value1 = default(T);
        this.value2 = default(T);
        this.value3 = default(T);
        this.value4 = default(T);
        this.value5 = default(T);
    }

    public bool Contains(T toCompare)
    {
        if (this.count >= 1 && EqualityComparer<T>.Default.Equals(this.value1, toCompare)) return true;
        if (this.count >= 2 && EqualityComparer<T>.Default.Equals(this.value2, toCompare)) return true;
        if (this.count >= 3 && EqualityComparer<T>.Default.Equals(this.value3, toCompare)) return true;
        if (this.count >= 4 && EqualityComparer<T>.Default.Equals(this.value4, toCompare)) return true;
        if (this.count == 5 && EqualityComparer<T>.Default.Equals(this.value5, toCompare)) return true;
        return false;
    }
}
