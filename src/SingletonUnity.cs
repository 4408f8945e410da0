/*
 * Base for MonoBehaviour singletons that are not kept across loads. The first instance to Awake is
 * registered, and a later one only logs an error and stays alive.
 */
using UnityEngine;

public class SingletonUnity<T> : MonoBehaviour where T : SingletonUnity<T>
{
    private static SingletonUnity<T> mInstance;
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
            mCreated=value;
        }
    }
    protected virtual void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            IsCreated = true;
        }
        else if (mInstance != this)
            Debug.LogError("two instance " + typeof(T).ToString() + "ERRO!!!");
    }
    protected virtual void OnDestroy()
    {
        // A duplicate's OnDestroy leaves the registered instance in place.
        if (mInstance == this)
        {
            SingletonUnity<T>.IsCreated = false;
            mInstance = null;
        }
    }
}
