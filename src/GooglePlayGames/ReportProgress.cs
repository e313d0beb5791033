#if (UNITY_ANDROID || (UNITY_IOS && !NO_GPGS)) || (UNITY_WEBGL || (UNITY_ANDROID && PLATFORMJAVA_ANDROID))
using GooglePlayGames.Native;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);
}
#endif
