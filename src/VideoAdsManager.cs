/*
 * Declares an empty singleton component with no members of its own.
 */
using UnityEngine;

public class VideoAdsManager : SingletonUnity<VideoAdsManager>
{
}
