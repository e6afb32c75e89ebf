// Stand-in for Unity Ads (UnityEngine.Monetization; the package is not on this machine): after Initialize the
// game's placements are ready, and showing an ad prints a line and ends as Finished.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        internal string PlacementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback cb)
        {
            Debug.Log("[Unity Ads] showing placement " + PlacementId + ": Finished");
            if (cb != null)
            {
                cb(ShowResult.Finished);
            }
        }
    }

    public static class Monetization
    {
        static readonly string[] Placements = { "video", "display", "rewardedVideo" };

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("[Unity Ads] Initialize " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && System.Array.IndexOf(Placements, placementId) >= 0;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return IsReady(placementId) ? new ShowAdPlacementContent { PlacementId = placementId } : null;
        }
    }
}
