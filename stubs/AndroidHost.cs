// Stand-in for the Android activity and its rewarded-ad SDK, called only by AndroidInterface. It
// prints each call. It shows no ad, so no ad is watched and no reward runs, unless a test itself
// calls ReportWatched. Not the Android SDK's code.
using System;

public static class AndroidHost
{
    static Action pendingReward;

    public static void Call(string method)
    {
        Console.WriteLine("android: " + method);
    }

    public static void ShowRewardedAd(Action onRewarded)
    {
        pendingReward = onRewarded;
        Console.WriteLine("android: rewarded ad requested; no ad shown, none watched");
    }

    /// <summary>For tests only: reports the last requested ad as watched, as the SDK's callback would.</summary>
    public static void ReportWatched()
    {
        Action reward = pendingReward;
        pendingReward = null;
        if (reward != null) reward();
    }
}
