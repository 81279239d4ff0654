/*
 * Two-level dictionary keyed by T1 then T2; reading the outer indexer adds an empty inner
 * dictionary for a missing key, so it never throws.
 */
using UnityEngine;
using System.Collections.Generic;

// 2차원 배열
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{ 
    public new Dictionary<T2, T3> this[T1 key]
    {
        get 
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> temp;
            TryGetValue(key, out temp);
            return temp; 
        } 
    }

    /// <summary>
    /// Checks both levels without adding an outer entry, unlike the indexer.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> temp;
        TryGetValue(key1, out temp);
        if (temp == null)
            return false;
        else return temp.ContainsKey(key2);
    }
}
