using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every live T in one static list, from Awake until OnDestroy, whether active or not.
/// </summary>
public class ListedUnity<T> : MonoBehaviour where T : ListedUnity<T>
{
    private static List<T> mList = new List<T>();
    public static List<T> List { get { return mList; } }

    /// <summary>
    /// Empties the list at once, for objects whose Destroy is still pending.
    /// </summary>
    public static void Clear()
    {
        mList.Clear();
    }

    public virtual void Awake()
    {
        mList.Add((T)this);
    }

    public virtual void OnDestroy()
    {
        mList.Remove((T)this);
    }
}
