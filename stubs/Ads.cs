// Stand-in for the Chartboost and Unity Ads plug-ins: no ad is served; a shown video ends at once.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
        public override string ToString() => "Default";
    }

    public static class Chartboost
    {
        static readonly HashSet<CBLocation> cached = new();
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static void cacheRewardedVideo(CBLocation location) => cached.Add(location);
        public static bool hasRewardedVideo(CBLocation location) => cached.Contains(location);
        public static void showRewardedVideo(CBLocation location)
        {
            if (cached.Remove(location)) didCompleteRewardedVideo?.Invoke(location, 0);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static readonly Dictionary<string, ShowResult> ready = new();
        /// <summary>
        /// MakeReady has no Unity Ads counterpart: it marks a placement ready and fixes how its
        /// next video ends.
        /// </summary>
        public static void MakeReady(string placement, ShowResult endsIn) => ready[placement] = endsIn;
        public static bool IsReady(string placement) => ready.ContainsKey(placement);
        public static void Show(string placement, ShowOptions options)
        {
            if (ready.Remove(placement, out var result)) options.resultCallback(result);
        }
    }
}
