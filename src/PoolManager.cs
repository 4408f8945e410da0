using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses effect and bullet objects, pooled by their Resources path. Objects are handed out
/// inactive under the pool; the caller places and activates them, and gives them back by path.
/// </summary>
public class PoolManager : SingletonUnity<PoolManager>
{
    /// <summary>
    /// Inactive objects ready to hand out, by path.
    /// </summary>
    private Dictionary<string, List<GameObject>> freeObjects = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Every object the pool has made, with the number of times it was handed out. A delayed
    /// return only applies if the object was not handed out again in the meantime.
    /// </summary>
    private Dictionary<GameObject, int> useCounts = new Dictionary<GameObject, int>();

    private List<GameObject> GetFreeList(string path)
    {
        List<GameObject> list;
        if (!freeObjects.TryGetValue(path, out list))
        {
            list = new List<GameObject>();
            freeObjects.Add(path, list);
        }
        return list;
    }

    private GameObject Create(string path)
    {
        Object prefab = Resources.Load(path);
        if (prefab == null)
        {
            return null;
        }
        GameObject go = Instantiate(prefab) as GameObject;
        go.SetActiveRecursively(false);
        go.transform.parent = transform;
        useCounts.Add(go, 0);
        return go;
    }

    /// <summary>
    /// Returns an inactive object for path, pooled or new; null if the path loads nothing.
    /// </summary>
    public GameObject ActiveGameObject(string path)
    {
        List<GameObject> list = GetFreeList(path);
        GameObject go = null;
        // Pooled objects may have been destroyed with a parent they were attached to.
        while (go == null && list.Count > 0)
        {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        if (go == null)
        {
            go = Create(path);
            if (go == null)
            {
                return null;
            }
        }
        useCounts[go]++;
        return go;
    }

    /// <summary>
    /// Gives the object back after delay seconds of game time; a delay of 0 or less gives it back
    /// at once.
    /// </summary>
    public void Destory(GameObject go, string path, float delay)
    {
        if (delay <= 0f)
        {
            DeactiveGameObject(path, go);
            return;
        }
        if (go != null && useCounts.ContainsKey(go))
        {
            StartCoroutine(DeactiveLater(go, path, delay, useCounts[go]));
        }
    }

    private IEnumerator DeactiveLater(GameObject go, string path, float delay, int useCount)
    {
        yield return new WaitForSeconds(delay);
        int current;
        if (go != null && useCounts.TryGetValue(go, out current) && current == useCount)
        {
            DeactiveGameObject(path, go);
        }
    }

    /// <summary>
    /// Gives the object back at once. Destroyed objects, objects the pool did not make and
    /// objects already back are ignored.
    /// </summary>
    public void DeactiveGameObject(string path, GameObject go)
    {
        if (go == null || !useCounts.ContainsKey(go))
        {
            return;
        }
        List<GameObject> list = GetFreeList(path);
        if (list.Contains(go))
        {
            return;
        }
        go.SetActiveRecursively(false);
        go.transform.parent = transform;
        list.Add(go);
    }

    public void PreLoadGameObject(string path, int count)
    {
        List<GameObject> list = GetFreeList(path);
        for (int i = 0; i < count; i++)
        {
            GameObject go = Create(path);
            if (go == null)
            {
                return;
            }
            list.Add(go);
        }
    }

    /// <summary>
    /// Destroys every object the pool made, in use or not.
    /// </summary>
    public void DestroyGameObject()
    {
        StopAllCoroutines();
        foreach (GameObject go in useCounts.Keys)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        useCounts.Clear();
        freeObjects.Clear();
    }
}
