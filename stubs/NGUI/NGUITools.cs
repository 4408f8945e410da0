// Stand-in for NGUI's NGUITools, RealTime and EventDelegate: helpers the game calls, with NGUI 3's meaning.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class NGUITools
{
    /// <summary>Deactivating touches only the object; activating also wakes its children when all of them are
    /// inactive (the state SetActiveRecursively(false) leaves behind), recursively.</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (!state) { go.SetActive(false); return; }
        go.SetActive(true);
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) SetActive(t.GetChild(i).gameObject, true);
    }

    /// <summary>Instantiates the prefab under the parent with an identity local pose and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Destroys the object; a GameObject leaves its parent at once.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>NGUI re-finds the panels of the widgets below; nothing here caches them.</summary>
    public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>Unscaled clock: keeps running while Time.timeScale is 0.</summary>
public static partial class RealTime
{
    public static float time => Time.realtimeSinceStartup;
    public static float deltaTime => Time.unscaledDeltaTime;
}

/// <summary>A call NGUI makes on an event: a Callback, or a method named on a target script (as a prefab wires it).</summary>
[Serializable]
public partial class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    /// <summary>True when this calls method on a script whose class is named typeName.</summary>
    public bool Calls(string typeName, string method)
    {
        if (mCallback != null) return mCallback.Target is MonoBehaviour mb && mb != null && mb.GetType().Name == typeName && mCallback.Method.Name == method;
        return target != null && target.GetType().Name == typeName && methodName == method;
    }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m == null) continue;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return;
        }
    }

    /// <summary>Runs each delegate of the list; a list changed by a callback is read as it was.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }

    /// <summary>Appends the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d.mCallback != null && d.mCallback.Equals(callback)) return d;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }
}
