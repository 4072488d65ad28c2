/*
 * Schedules interstitial and rewarded ads and applies each reward. It shows them through the Ad
 * singleton and carries out their effects through GameController and ParkingController. Show
 * methods store the caller's callback and request data in fields, then pass one of the Completed
 * methods to Ad.Instance as its result handler. On success that handler grants the reward and runs
 * the stored callback; on failure it clears the ad flags. Update advances every timer each frame:
 * the short justShownAd lock, the post-video lock, the shop interstitial cooldown, the hypermode
 * countdown and the free-car cooldown. The doubler, hypermode, free-car and upgrade paths share
 * callbackFunction, so a new request overwrites the callback of one still pending.
 */
using Alrenix.CarMerger;
using Alrenix.ComboPool.Ads;
using GameAnalyticsSDK;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CM_AdController : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake; later instances do not replace it.
    /// </summary>
    public static CM_AdController Instance;
    private bool canShowShopInterstitial = true;
    public bool JustShownAd
    {
        get { return justShownAd; }
        set { justShownAd = value; }
    }
    /// <summary>
    /// Set whenever an ad is requested. Update clears it after adCooldown (0.02 s), so it blocks
    /// ShowInterstitial only briefly after another ad.
    /// </summary>
    private bool justShownAd;
    [Header("Shop Interstitial")]
    [SerializeField] private float shopInterstitialCooldown = 60f;
    /// <summary>
    /// Counts up only while canShowShopInterstitial is false. At the interval (60 s by default) the
    /// interval is subtracted rather than zeroed, so overshoot carries over: 60.01 becomes 0.01.
    /// </summary>
    private float currShopInterstitialCooldown;
    public bool CanShowShopInterstitial
    {
        get { return canShowShopInterstitial; }
        set { canShowShopInterstitial = value; }
    }

    public float CurrShopInterstitialCooldown
    {
        get { return currShopInterstitialCooldown; }
        set { currShopInterstitialCooldown = value; }
    }

    [Header("Hyper Mode Settings")]
    [SerializeField] private int hypermodeCooldown = 300;
    [SerializeField] private int hypermodeDuration = 60;

    bool doublerSuccess;
    public bool DoubledEarnings { get { return doubledEarnings; } set { doubledEarnings = value; } }
    private bool doubledEarnings;
    Value earnings;
    /// <summary>
    /// Remaining hypermode seconds. Unless withHypermodeAnimation is set, CompletedHypermodeVideo
    /// keeps this value instead of resetting it.
    /// </summary>
    public float currHypermodeDuration;
    private float currHypermodeCooldown;
    public float CurrHypermodeCooldown
    {
        set { currHypermodeCooldown = value; }
        get { return currHypermodeCooldown; }
    }
    private bool hypermodeFinished;

    public bool HypermodeFinished
    {
        get { return hypermodeFinished; }
        set { hypermodeFinished = value; }
    }

    bool hypermodeSuccess;
    private int carLevel;
    private bool canUseHypermode = true;
    public bool CanUseHyperMode { get { return canUseHypermode; } }

    public float HypermodeTimeLeft { get { return currHypermodeDuration; } }

    [Header("Free car settings")]
    [SerializeField] private float freeCarCooldown = 900f;
    [SerializeField] private float freeInterstitialCarCooldown = 150f;
    /// <summary>
    /// The counter starts at 300 of the 900-second cooldown and canGetFreeCar starts false, so the
    /// first free car unlocks after 600 s of Update time.
    /// </summary>
    private float currFreeCarCooldown = 300f;
    private float currFreeInterstitialCar = 60f;
    private bool canGetFreeCar;
    public float CurrFreeCarCooldown { get { return currFreeCarCooldown; } set { currFreeCarCooldown = value; } }
    public float CurrFreeInterstitialCar { get { return currFreeInterstitialCar; } set { currFreeInterstitialCar = value; } }
    public bool CanGetFreeCar
    {
        get { return canGetFreeCar; }
        set
        {
            // Clearing the flag restarts the free-car countdown from zero. UpdateFreeCarCooldown
            // sets the field directly when the countdown ends, so this reset does not run then.
            canGetFreeCar = value;
            if (!value)
            {
                currFreeCarCooldown = 0f;
            }
        }
    }

    bool freeCarSuccess;
    bool upgradeCarSuccess;

    [Header("general")]
    [SerializeField] private float watchedVideoCooldown = 30f;
    private float currWatchedVideoCooldown;
    private bool justWatchedVideo;
    private float adCooldown = 0.02f;
    private float currAdCooldown;
    public bool debugHypermode;
    public bool withHypermodeAnimation;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // Overrides the serialized value, so the post-video lock always lasts 30 s regardless of
        // the inspector.
        watchedVideoCooldown = 30f;
        // Resumes a hypermode whose time was set before Start, reusing the success path. Unless
        // withHypermodeAnimation was ticked, that path neither logs analytics nor overwrites the
        // remaining time.
        if (currHypermodeDuration > 0)
        {
            CompletedHypermodeVideo(true);
            GameController.Instance.CompletedHypermodeAdWatch();

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (justShownAd)
        {
            if (currAdCooldown < adCooldown)
            {
                currAdCooldown += Time.deltaTime;
            }
            else
            {
                // Subtracting instead of zeroing keeps the overshoot, the same pattern as the shop
                // cooldown.
                currAdCooldown -= adCooldown;
                justShownAd = false;
            }
        }

        // Stays true for 30 s after a rewarded video succeeds, and each success resets the counter
        // to restart it. While it is set, ShowInterstitial and ShowShopInterstitial do nothing.
        if (justWatchedVideo)
        {
            if (currWatchedVideoCooldown < watchedVideoCooldown)
            {
                currWatchedVideoCooldown += Time.deltaTime;
            }
            else
            {
                currWatchedVideoCooldown -= watchedVideoCooldown;
                justWatchedVideo = false;
            }
        }

        // Inspector toggle that grants hypermode once, as if a video had succeeded, then turns
        // itself off.
        if (debugHypermode)
        {
            CompletedHypermodeVideo(true);
            debugHypermode = false;
        }
        UpdateShopInterstitialCooldown();
        UpdateHypermodeTime();
        UpdateFreeCarCooldown();
        UpdateUpgradeCar();
    }

    public void ShowInterstitial()
    {
        // No plain interstitial before the tutorial is done (WatchedTutorial 0), nor during either
        // lock.
        if (GameController.Instance.WatchedTutorial == 0 || justShownAd || justWatchedVideo)
            return;
        Ad.Instance.ShowInterstitialAd(null);
        justShownAd = true;
    }

    private System.Action rewardedInterstitialCallback;
    private bool rewardedInterstitial;
    public void ShowRewardedInterstitial(System.Action _function)
    {
        // Sets both locks at once so no other interstitial follows this one. The callback is kept
        // until Ad reports completion.
        justWatchedVideo = true;
        justShownAd = true;
        rewardedInterstitialCallback = _function;
        rewardedInterstitial = true;
        Ad.Instance.ShowInterstitialAd(OnCompletedRewardedInterstitial);
    }
    public void OnCompletedRewardedInterstitial()
    {
        // The flag lets the callback run at most once per request, even if completion is reported
        // again.
        if (!rewardedInterstitial)
            return;
        rewardedInterstitial = false;
        if (rewardedInterstitialCallback != null)
            rewardedInterstitialCallback();
    }

    public void ShowShopInterstitial()
    {
        // Blocked while the shop cooldown runs or during the post-video lock. Unlike
        // ShowInterstitial, it checks neither the tutorial nor justShownAd.
        if (!canShowShopInterstitial || justWatchedVideo)
            return;
        GameAnalytics.NewDesignEvent("AdShown:Interstitial:ShopOpen");
        Ad.Instance.ShowInterstitialAd(null);
        justShownAd = true;
        canShowShopInterstitial = false;
    }

    private void UpdateShopInterstitialCooldown()
    {
        if (canShowShopInterstitial)
            return;

        if (currShopInterstitialCooldown < shopInterstitialCooldown)
        {
            currShopInterstitialCooldown += Time.deltaTime;
        }
        else
        {
            currShopInterstitialCooldown -= shopInterstitialCooldown;
            canShowShopInterstitial = true;
        }
    }

    System.Action callbackFunction;
    /// <summary>
    /// Stores the earnings and callback for CompletedDoublerVideo. The return value is whatever
    /// doublerSuccess holds when ShowRewardAd returns.
    /// </summary>
    public bool ShowDoublerVideo(Value _earnings, Action _function)
    {
        earnings = _earnings;
        callbackFunction = _function;
        Ad.Instance.ShowRewardAd(CompletedDoublerVideo);
        justShownAd = true;
        return doublerSuccess;
    }

    public void CompletedDoublerVideo(bool _success)
    {
        doublerSuccess = doubledEarnings = _success;
        if (_success)
        {
            if (VoodooTest.Instance == null)
            {
                GameAnalytics.NewDesignEvent("VideoReward:Doubler:Complete");
            }
            justWatchedVideo = true;
            currWatchedVideoCooldown = 0;
            // The stored earnings are added once to the pending currency and once to the lifetime
            // total. callbackFunction must be non-null on this path.
            GameController.Instance.CurrencyToAdd += earnings;
            GameController.Instance.LifetimeEarnings += earnings;
            callbackFunction();
        }
        else
        {
            // On failure both locks are lifted, so interstitials can show again at once.
            justShownAd = false;
            justWatchedVideo = false;
        }
    }

    /// <summary>
    /// Refused while hypermode runs. Setting withHypermodeAnimation makes the completion log
    /// analytics and reset the full duration.
    /// </summary>
    public bool ShowHypermodeVideo(System.Action _function = null)
    {
        if (!canUseHypermode)
            return false;
        withHypermodeAnimation = true;
        callbackFunction = _function;
        Ad.Instance.ShowRewardAd(CompletedHypermodeVideo);
        justShownAd = true;
        return hypermodeSuccess;
    }

    /// <summary>
    /// Starts hypermode for the given duration whatever withHypermodeAnimation holds; here that
    /// flag only decides whether analytics is logged. The effects match a successful video:
    /// timescale 2, trail 0.75, parking mode on, button disabled, timer shown.
    /// </summary>
    public void GrantHypermode(float duration)
    {
        hypermodeSuccess = true;
        if (VoodooTest.Instance == null && withHypermodeAnimation)
        {
            GameAnalytics.NewDesignEvent("VideoReward:Hypermode:Complete");
        }
        if (callbackFunction != null)
            callbackFunction();
        justWatchedVideo = true;
        currWatchedVideoCooldown = 0;
        currHypermodeDuration = duration;
        hypermodeFinished = false;
        canUseHypermode = false;
        GameController.Instance.HypermodeTimescale = 2f;
        GameController.Instance.HypermodeTrailTime = 0.75f;
        ParkingController.Instance.SetHypermode(true);
        GameController.Instance.hypermodeButtonImg.GetComponent<Button>().interactable = false;
        GameController.Instance.hypermodeTimeRemainingParent.gameObject.SetActive(true);
    }

    public void ExtendHypermode(float duration)
    {
        hypermodeSuccess = true;
        currWatchedVideoCooldown = 0;
        Debug.Log($"Extending hypermode! currHypermodeDuration:{currHypermodeDuration} adding:{duration}");
        // Adds to a running hypermode: 20 s left plus 60 gives 80. A finished or unstarted one
        // gets exactly the given duration. Unlike GrantHypermode, this runs no callback and leaves
        // justWatchedVideo unchanged.
        if (currHypermodeDuration > 0)
        {
            currHypermodeDuration += duration;
        }
        else
        {
            currHypermodeDuration = duration;
        }
        hypermodeFinished = false;
        canUseHypermode = false;
        GameController.Instance.HypermodeTimescale = 2f;
        GameController.Instance.HypermodeTrailTime = 0.75f;
        ParkingController.Instance.SetHypermode(true);
        GameController.Instance.hypermodeButtonImg.GetComponent<Button>().interactable = false;
        GameController.Instance.hypermodeTimeRemainingParent.gameObject.SetActive(true);
    }

    public void CompletedHypermodeVideo(bool _success)
    {
        hypermodeSuccess = _success;
        if (_success)
        {
            if (VoodooTest.Instance == null && withHypermodeAnimation)
            {
                GameAnalytics.NewDesignEvent("VideoReward:Hypermode:Complete");
            }
            if (callbackFunction != null)
                callbackFunction();
            // Only here does the duration reset to hypermodeDuration (60 s by default) and the
            // post-video lock start.
            if (withHypermodeAnimation)
            {
                justWatchedVideo = true;
                currWatchedVideoCooldown = 0;
                currHypermodeDuration = hypermodeDuration;
            }
            hypermodeFinished = false;
            canUseHypermode = false;
            GameController.Instance.HypermodeTimescale = 2f;
            GameController.Instance.HypermodeTrailTime = 0.75f;
            ParkingController.Instance.SetHypermode(true);
            GameController.Instance.hypermodeButtonImg.GetComponent<Button>().interactable = false;
            GameController.Instance.hypermodeTimeRemainingParent.gameObject.SetActive(true);
        }
        else
        {
            // Failure restores normal speed and trail, re-allows hypermode and lifts both locks.
            GameController.Instance.HypermodeTimescale = 1f;
            GameController.Instance.HypermodeTrailTime = 0.05f;
            canUseHypermode = true;
            ParkingController.Instance.SetHypermode(false);
            justShownAd = false;
            justWatchedVideo = false;
        }
    }

    private void UpdateHypermodeTime()
    {
        if (canUseHypermode)
            return;
        // The time is shown as m:ss: 75.4 s gives minutes 1 and seconds 15, so "1:15". The text is
        // written before this frame's decrement.
        int minutes = Mathf.FloorToInt(currHypermodeDuration / 60);
        int seconds = Mathf.FloorToInt(currHypermodeDuration - (minutes * 60));

        string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
        GameController.Instance.hypermodeTimeRemaining.text = niceTime;
        if (currHypermodeDuration > 0)
        {
            currHypermodeDuration -= Time.deltaTime;
        }
        else
        {
            // At zero or below, the hypermode effects are undone. canUseHypermode turning true
            // also stops this method on later frames.
            GameController.Instance.HypermodeTimescale = 1f;
            GameController.Instance.HypermodeTrailTime = 0.05f;
            GameController.Instance.hypermodeTimeRemainingParent.gameObject.SetActive(false);
            GameController.Instance.hypermodeButtonImg.GetComponent<Button>().interactable = true;
            currHypermodeDuration = 0f;
            hypermodeFinished = true;
            ParkingController.Instance.SetHypermode(false);
            canUseHypermode = true;

        }
    }

    public void ShowFreeCarVideo(int _carLevel, Action _function)
    {
        // No request while the cooldown runs. carLevel is kept for CompletedFreeCarVideo.
        if (!canGetFreeCar)
        {
            return;
        }
        justShownAd = true;
        callbackFunction = _function;
        carLevel = _carLevel;
        Ad.Instance.ShowRewardAd(CompletedFreeCarVideo);
    }

    public void CompletedFreeCarVideo(bool _success)
    {
        freeCarSuccess = _success;
        if (_success)
        {
            if (VoodooTest.Instance == null)
            {
                GameAnalytics.NewDesignEvent("VideoReward:FreeCar:Complete");
            }
            justWatchedVideo = true;
            currWatchedVideoCooldown = 0;
            // A successful free car also starts the shop interstitial cooldown. The CanGetFreeCar
            // setter then restarts the free-car countdown at zero.
            canShowShopInterstitial = false;

            CanGetFreeCar = false;
            GameController.Instance.SpawnNewCar(carLevel, true, true, true);
            callbackFunction();
        }
        else
        {
            justWatchedVideo = false;
            justShownAd = false;
        }
    }

    private void UpdateFreeCarCooldown()
    {
        if (canGetFreeCar)
            return;
        if (currFreeCarCooldown < freeCarCooldown)
        {
            currFreeCarCooldown += Time.deltaTime;
        }
        else
        {
            canGetFreeCar = true;
        }
    }

    public void ShowUpgradeCarVideo(Action _function)
    {
        // Unlike the free-car and hypermode requests, this one has no availability check.
        justShownAd = true;
        callbackFunction = _function;
        Ad.Instance.ShowRewardAd(CompletedUpgradeCarVideo);
    }

    private void CompletedUpgradeCarVideo(bool _success)
    {
        upgradeCarSuccess = _success;
        if (_success)
        {
            if (VoodooTest.Instance == null)
            {
                GameAnalytics.NewDesignEvent("VideoReward:UpgradeCar:Complete");
            }
            currWatchedVideoCooldown = 0;
            justWatchedVideo = true;
            callbackFunction();
        }
        else
        {
            // A failed upgrade video also closes the upgrade popup, besides lifting both locks.
            UpgradeCarPopup.Instance.HideUpgradeCar();
            justWatchedVideo = false;
            justShownAd = false;
        }
    }

    private void UpdateUpgradeCar()
    {
    }
}
