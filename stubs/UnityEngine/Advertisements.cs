// Stand-in for the Unity Ads service: no ad network is reached. An ad is ready once the service
// is initialised, unless the start's switch says none is loaded; showing one prints its placement
// and reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// The start's switch: no ad is loaded.
        /// </summary>
        public static bool noAdLoaded;

        static bool isInitialized;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !noAdLoaded;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("ad " + placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
