// Stand-in for the ads, in-app purchase, rating and alert services (PluginManager). Plain: no ad is
// shown and no reward ad is ready, purchases answer unpaid, a restore finds nothing, and rating
// records nothing. Each request is reported to the host. Only a test's own call may make a reward ad
// ready, or raise a success or a reward through the public handler fields.
using System;
using StandIn;

public enum AdType { kAdTyperBanner, kAdTyperInterstitial, kAdTyperReward }

public class PluginManager
{
    static PluginManager _instance;
    public static PluginManager Instance => _instance ?? (_instance = new PluginManager());

    /// <summary>Host side: a new service, as on a fresh install.</summary>
    public static void Reset() => _instance = null;

    public bool IsAdRemovedByIAP { get; set; }
    public readonly AdsPlugin adsPlugin = new AdsPlugin();
    public readonly InternalSdk internalSDk = new InternalSdk();

    public Action<string> OnPurchaseSuccessEvent;
    public Action<string[]> OnRestoreQuerySuccessEvent;
    public Action OnStartIapEvent;
    public Action OnEndIapEvent;
    public Action<string, int, bool> OnAdsRewardHandler;
    public Action<AdType> OnAdsRemoveHandler;

    /// <summary>Reads the mark the game stores once the player went to rate it.</summary>
    public bool HasRated() => UnityEngine.PlayerPrefs.GetInt("isGotoRateus") == 1;

    public void PurchaseById(string id)
    {
        OnStartIapEvent?.Invoke();
        Host.Report($"purchase {id}: not paid");
        OnEndIapEvent?.Invoke();
    }

    public void RestoreAllPurchases() => Host.Report("restore: nothing found");

    /// <summary>Host side: whether a reward ad is ready to show; none is, unless a test says so.</summary>
    public bool RewardAdReady { get; set; }

    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        Host.Report(RewardAdReady ? "reward ad: shown" : "reward ad: none ready");
        return RewardAdReady;
    }

    public class AdsPlugin
    {
        public void ShowAd(int id) => Host.Report($"ad {id}: not shown");
    }

    public class InternalSdk
    {
        public void rateUs() => Host.Report("rate us: store page");
        public void popAlertDialog(string message) => Host.Report("alert " + message);
    }
}
