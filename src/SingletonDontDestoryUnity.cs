/*
 * Base for MonoBehaviour singletons kept across scene loads. The first instance to Awake claims
 * the static slot, and any later one destroys its own GameObject at once. Instance is null until
 * an Awake runs.
 */
using UnityEngine;
public class SingletonDontDestoryUnity<T> : MonoBehaviour where T : SingletonDontDestoryUnity<T>
{
    private static SingletonDontDestoryUnity<T> mInstance;
    public static T Instance{
        get{
            return ((T)mInstance);
        }
    }
    private static bool mCreated = false;
    public static bool IsCreated{
        get{
            return mCreated;
        }
        private set{
            mCreated = value;
        }
    }
    protected virtual void Awake()
    {
        if (mInstance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        mInstance = this;
        IsCreated = true;
        DontDestroyOnLoad(this);
    }
    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the slot, so destroying a duplicate leaves the
        // original in place.
        if (mInstance == this)
        {
            SingletonDontDestoryUnity<T>.IsCreated = false;
            mInstance = null;
        }
    }
}
