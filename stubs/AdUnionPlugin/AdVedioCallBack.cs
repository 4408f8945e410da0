// Stand-in for the ads SDK's rewarded-video callback (AdUnionPlugin): the reward runs only when the host says so.
using System;

namespace AdUnionPlugin
{
    public partial class AdVedioCallBack
    {
        static AdVedioCallBack mInstance;
        public static AdVedioCallBack Instance => mInstance ??= new AdVedioCallBack();

        Action mCallback;

        /// <summary>Keeps the callback the SDK runs once the player has watched the video.</summary>
        public void SetCallback(Action callback) => mCallback = callback;

        /// <summary>Host entry point (a test, or the start's typed command): the video was watched to the end.
        /// Runs the kept callback once; false when none was waiting.</summary>
        public bool Watched()
        {
            Action callback = mCallback;
            mCallback = null;
            if (callback == null) return false;
            callback();
            return true;
        }
    }
}
