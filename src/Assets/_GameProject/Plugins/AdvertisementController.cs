/*
 * Shows Unity Ads in two placements, "rewardedVideo" and "video", and reports each outcome through
 * callbacks the caller supplies. A show call first checks that the placement is ready. If it is
 * not, the fail callback runs at once. Otherwise both callbacks are stored in static fields and a
 * result handler is passed to Advertisement.Show, and that handler later reads the fields. Both
 * placements share those fields, so a newer show call replaces the callbacks of an earlier one.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public delegate void ADSuccessDelegate();
public delegate void ADFailDelegate(string failMessage);

public class AdvertisementController
{
    /// <summary>
    /// These fields are assigned only when a show actually starts, so they always hold the
    /// callbacks of the most recently started ad.
    /// </summary>
    private static ADSuccessDelegate successDelegate;
    private static ADFailDelegate failDelegate;

    public static void initAdvertisement(string appleGameId, string googleGameId)
    {
        Advertisement.Initialize(googleGameId);
    }

    public static bool isRewardVideoReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public static bool isVideoReady()
    {
        return Advertisement.IsReady("video");
    }

    public static void showRewardVideo(ADSuccessDelegate pSuccessDelegate, ADFailDelegate pFailDelegate)
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            successDelegate = pSuccessDelegate;
            failDelegate = pFailDelegate;
            var options = new ShowOptions { resultCallback = showRewardVideoResultHandler };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            // The fail callback runs before this method returns, and the stored callbacks stay as
            // they were.
            pFailDelegate("No Rewarded video available");
        }
    }

    /// <summary>
    /// For the rewarded placement a skip counts as failure, so success fires only when the ad
    /// finished.
    /// </summary>
    private static void showRewardVideoResultHandler(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Finished:
                successDelegate();
                break;
            case ShowResult.Skipped:
                failDelegate("The ad was skipped before end");
                break;
            case ShowResult.Failed:
                failDelegate("The ad was failed to be shown");
                break;
        }
    }

    public static void showVideo(ADSuccessDelegate pSuccessDelegate, ADFailDelegate pFailDelegate)
    {
        if (Advertisement.IsReady("video"))
        {
            successDelegate = pSuccessDelegate;
            failDelegate = pFailDelegate;
            var options = new ShowOptions { resultCallback = showVideoResultHandler };
            Advertisement.Show("video", options);
        }
        else
        {
            pFailDelegate("No video available");
        }
    }

    /// <summary>
    /// Unlike the rewarded handler, a skip reports success here; only Failed reaches the fail
    /// callback.
    /// </summary>
    private static void showVideoResultHandler(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Finished:
                successDelegate();
                break;
            case ShowResult.Skipped:
                successDelegate();
                break;
            case ShowResult.Failed:
                failDelegate("The ad was failed to be shown");
                break;
        }
    }
}
