/// <summary>
/// Creates one shared T on the first Instance read; IsExist checks without creating, and
/// ClearInstance makes the next read build a new one.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new T();
            return mInstance;
        }
    }
    public static bool IsExist
    {
        get
        {
            return mInstance != null;
        }
    }
    public static void ClearInstance() { mInstance = null; }
}
