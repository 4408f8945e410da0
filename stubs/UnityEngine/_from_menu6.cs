// Stand-in (engine core) addition for the Android activity: the device's network state, set by the host.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        /// <summary>True: the device is offline and the activity has no server time (getServerTime answers -1).</summary>
        public static bool Offline;
    }
}
