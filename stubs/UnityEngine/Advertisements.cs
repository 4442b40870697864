// Stand-in for Unity Ads (UnityEngine.Advertisements), used because the real ad service cannot run here.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // The stand-in's own knobs, set by the host: whether an ad is ready, and how a shown ad ends.
        public static bool isReadyForHost = true;
        public static ShowResult resultForHost = ShowResult.Finished;

        public static bool IsReady()
        {
            return isReadyForHost;
        }

        public static bool IsReady(string placementId)
        {
            return isReadyForHost;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(ShowOptions options)
        {
            Show(null, options);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: ad shown (placement " + (placementId ?? "default") + "): " + resultForHost);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(resultForHost);
            }
        }
    }
}
