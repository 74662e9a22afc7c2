/*
 * Wraps a List<T> as a circular sequence with a movable cursor. Every index is wrapped modulo Size
 * by THMath.Mod, so -1 means the last item and Size means the first. Items also keep their own
 * Next and Prev references, which Link and Unlink keep in step with list order on adds, inserts
 * and removes unless update is false. Validate removes duplicate items and keeps the first
 * occurrence.
 */
using System.Collections.Generic;
using UnityEngine;


public class THList<T> where T : ITHList<T>
{
    // Private
    int current;
    List<T> list;
    public THList()
    {
        // -1 means no current item yet; on a non-empty list it wraps to the last item, so the
        // first MoveNext lands on index 0.
        current = -1;
        list    = new List<T>();
    }

    public THList(IEnumerable<T> data):this()
    {
        foreach (var item in data)
        {
            list.Add(item);
            item.Index = IndexOf(item);
        }

        // Duplicates are removed before linking, so each item links to distinct neighbours.
        Validate();

        foreach (var item in list)
        {
            Link(item);
        }
    }

    // Public properties

    // Travel
    public int Size
    {
        get{return list.Count;}
    }

    public T Current
    {
        get{return list[ToIndex(current)];}
        set{current = IndexOf(value);}
    }

    public List<T> List
    {
        get{return list;}
    }

    public T MoveNext()
    {
        current         = ToIndex(current + 1);
        return list[current];
    }

    public T MoveNext( T item)
    {
        current         = ToIndex(IndexOf(item) + 1);
        return list[current];
    }

    public T Next
    {
        get{return list[ToIndex(current + 1)];}
    }

    public T NextTo(T item)
    {
        return list[ToIndex(list.IndexOf(item) + 1)];
    }

    public T Prev
    {
        get{return list[ToIndex(current - 1)];}
    }

    public T PrevTo(T item)
    {
        return list[ToIndex(list.IndexOf(item) - 1)];
    }

    // Access
    public T Get(int ind)
    {
        return list[ToIndex(ind)];
    }

    public T Get(T item)
    {
        return list[IndexOf(item)];
    }

    public T GetLast()
    {
        return list[list.Count - 1];
    }

    // Mutate
    public void Add(T item, bool update = true)
    {
        list.Add(item);
        if (Validate(item) && update)
            Link(item);
    }

    /// <summary>
    /// Items are added without linking, and each item's Index is shifted by indexOffset.
    /// </summary>
    public void AddRange(THList<T> items, int indexOffset = 0)
    {
        foreach (var item in items.List)
        {
            Add(item, false);
            item.Index += indexOffset;
        }
    }

    public void AddRange(List<T> items)
    {
        foreach (var item in items)
        {
            Add(item, false);
        }
    }

    public void Remove(int ind, bool update = true)
    {
        ind = ToIndex(ind);
        // Removing at or before the cursor moves it back one, so the same item stays current: with
        // current 3, removing 1 leaves that item current at 2.
        if (ind <= current)
            current         = ToIndex(--current);
        // Unlink runs before RemoveAt because Get(ind) needs the item still in the list.
        if (update)
            Unlink(Get(ind));
        list.RemoveAt(ind);
    }

    public void Remove(T item, bool update = true)
    {
        if (list.IndexOf(item) <= ToIndex(current))
            current         = ToIndex(--current);
        if (update)
            Unlink(item);
        list.Remove(item);
    }

    public void InsertAt(int ind, T item, bool update = true)
    {
        list.Insert(ind,item);
        // Validate returns false when the item was already present. In that case the extra copy is
        // removed, and neither the cursor nor the links change.
        if (Validate(item))
        {
            if (list.IndexOf(item) <= ToIndex(current))
                current     = ToIndex(++current);
            if (update)
                Link(item);
        }

    }

    public void InsertBefore(T item, T newItem, bool update = true)
    {
        InsertAt(list.IndexOf(item), newItem, update);
    }

    public void InsertAfter(T item, T newItem, bool update = true)
    {
        InsertAt(ToIndex(list.IndexOf(item) + 1), newItem, update);
    }

    public int IndexOf(T item)
    {
        return list.IndexOf(item);
    }

    public int ToIndex(int i)
    {
        return THMath.Mod(i, Size);
    }

    public void ResetIndex()
    {
        // Puts the cursor on the last item, so the next MoveNext returns the first item.
        current             = ToIndex(Size - 1);
    }


    /// Use after adding items
    public void Validate()
    {
        // Iterates over a copy because Validate(item) removes entries from the list.
        foreach (var item in list.ToArray())
        {
            Validate(item);
        }
    }
    public bool Validate(T item)
    {
        var result = true;
        // Deletes later occurrences from the end and keeps the first one, returning false if any
        // duplicates were found.
        while(list.IndexOf(item)!=list.LastIndexOf(item))
        {
            list.RemoveAt(list.LastIndexOf(item));
            Debug.LogWarning("Duplicate entry in THList has been deleted");
            result              = false;
        }
        return result;
    }


    public void Sort(System.Comparison<T> comparison)
    {
        // Only the list order changes; the items' Next and Prev references are not relinked.
        list.Sort(comparison);
    }

    // Helpers
    void Link(T item)
    {
        // Neighbours are taken from list order with wrap-around, so the first and last items link
        // to each other.
        item.Next           = NextTo(item);
        item.Prev           = PrevTo(item);
        item.Prev.Next      = item;
        item.Next.Prev      = item;
    }

    void Unlink(T item)
    {
        // The removed item keeps its own Next and Prev references.
        item.Next.Prev      = item.Prev;
        item.Prev.Next      = item.Next;
    }
}
