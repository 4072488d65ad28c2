/*
 * Drives the main scene through its ad flows (hypermode, interstitials, rewarded videos and the
 * free-car timer) and checks the timers, cooldowns and rewards they produce. Each test starts the
 * main scene, calls into scene.ads or clicks a button, moves simulated time on with Frames or
 * Seconds, and then asserts on game state and on Ad.Instance's count of shown interstitials.
 * Setting Ad.Instance.rewardAdWatched to false makes the rewarded videos in the failure test grant
 * nothing.
 */
using Alrenix.CarMerger;
using Alrenix.ComboPool.Ads;
using UnityEngine.UI;
using Xunit;

public class AdTests : GameTest
{
    Button HypermodeButton => scene.game.hypermodeButtonImg.GetComponent<Button>();

    [Fact]
    public void HypermodeButtonRunsHypermodeUntilItsTimerEnds()
    {
        StartMain();
        Assert.True(Program.Click("HypermodeButton"));
        Frames(1);
        Assert.Equal(2f, scene.game.HypermodeTimescale);
        Assert.True(scene.hypermodeEffect.activeSelf);
        Assert.True(scene.game.hypermodeTimeRemainingParent.activeSelf);
        Assert.False(HypermodeButton.interactable);
        Frames(1);
        Assert.Equal("1:00", scene.game.hypermodeTimeRemaining.text);
        Seconds(30);
        // Either text passes, since after thirty seconds of a one-minute timer the display can
        // fall on either side of a second boundary.
        Assert.Contains(scene.game.hypermodeTimeRemaining.text, new[] { "0:29", "0:30" });
        // Another 31 seconds takes the total past 60, so the one-minute run has ended and the
        // button can be used again.
        Seconds(31);
        Assert.Equal(1f, scene.game.HypermodeTimescale);
        Assert.False(scene.hypermodeEffect.activeSelf);
        Assert.False(scene.game.hypermodeTimeRemainingParent.activeSelf);
        Assert.True(HypermodeButton.interactable);
    }

    [Fact]
    public void InterstitialsWaitForTheTutorialOtherAdsAndRewardedVideos()
    {
        StartMain(s => MainScene.Set(s.game, "watchedTutorial", 0));
        scene.ads.ShowInterstitial();
        Assert.Equal(0, Ad.Instance.interstitialsShown);
        scene.game.WatchedTutorial = 1;
        scene.ads.ShowInterstitial();
        // This call comes at once after the previous one and shows nothing, so the count stays at
        // 1 until frames have passed.
        scene.ads.ShowInterstitial();
        Assert.Equal(1, Ad.Instance.interstitialsShown);
        Frames(3);
        scene.ads.ShowInterstitial();
        Assert.Equal(2, Ad.Instance.interstitialsShown);

        int doubled = 0;
        scene.game.LifetimeEarnings = 50;
        scene.ads.ShowDoublerVideo(100, () => doubled++);
        Frames(3);
        Assert.Equal(1, doubled);
        // 50 lifetime earnings plus the doubled 100 gives 150.
        Assert.True(scene.game.CurrencyToAdd == (Value)100);
        Assert.True(scene.game.LifetimeEarnings == (Value)150);
        // Right after a rewarded video, interstitials stay blocked, and one shows again only after
        // 30.1 seconds.
        scene.ads.ShowInterstitial();
        Assert.Equal(2, Ad.Instance.interstitialsShown);
        Seconds(30.1f);
        scene.ads.ShowInterstitial();
        Assert.Equal(3, Ad.Instance.interstitialsShown);
    }

    [Fact]
    public void RewardedInterstitialCallsBackOnceAndShopInterstitialWaitsForItsCooldown()
    {
        StartMain();
        int calls = 0;
        scene.ads.ShowRewardedInterstitial(() => calls++);
        Frames(1);
        scene.ads.OnCompletedRewardedInterstitial();
        Assert.Equal(1, calls);

        Seconds(30.1f);
        scene.ads.ShowShopInterstitial();
        scene.ads.ShowShopInterstitial();
        Assert.Equal(2, Ad.Instance.interstitialsShown);
        Frames(1);
        scene.ads.ShowShopInterstitial();
        Assert.Equal(2, Ad.Instance.interstitialsShown);
        Seconds(60.1f);
        scene.ads.ShowShopInterstitial();
        Assert.Equal(3, Ad.Instance.interstitialsShown);
    }

    [Fact]
    public void FailedVideosGrantNothingAndExtendHypermodeAddsTime()
    {
        StartMain();
        Ad.Instance.rewardAdWatched = false;
        scene.game.HandleHypermodeButton();
        Frames(1);
        Assert.Equal(1f, scene.game.HypermodeTimescale);
        Assert.True(scene.ads.CanUseHyperMode);
        Assert.False(scene.hypermodeEffect.activeSelf);

        scene.upgradeCarPopup.SetActive(true);
        scene.game.UIIsOpen = true;
        scene.ads.ShowUpgradeCarVideo(() => { });
        Frames(1);
        Assert.False(scene.upgradeCarPopup.activeSelf);
        Assert.False(scene.game.UIIsOpen);

        scene.ads.ExtendHypermode(20);
        Frames(1);
        scene.ads.ExtendHypermode(60);
        // 20 plus 60 seconds makes 80, and the lower bound allows for the frame that ran between
        // the two calls.
        Assert.InRange(scene.ads.currHypermodeDuration, 79.9f, 80f);
        Assert.Equal(scene.ads.currHypermodeDuration, scene.ads.HypermodeTimeLeft);
        Assert.Equal(2f, scene.game.HypermodeTimescale);
    }

    [Fact]
    public void FirstFreeCarNeedsTenMinutesAndClaimingItRestartsTheCooldown()
    {
        StartMain(s => MainScene.Set(s.game, "watchedTutorial", 0));
        // Fifty-nine frames of 10 give 590, just under the ten minutes in the test's name, and two
        // more frames reach 610.
        Frames(59, 10f);
        Assert.False(scene.ads.CanGetFreeCar);
        Frames(2, 10f);
        Assert.True(scene.ads.CanGetFreeCar);

        int claimed = 0;
        scene.ads.ShowFreeCarVideo(3, () => claimed++);
        Frames(1);
        Assert.Equal(1, claimed);
        Assert.Equal(3, scene.spots[0].ParkedCar.Level);
        Assert.False(scene.ads.CanGetFreeCar);
        Assert.Equal(0f, scene.ads.CurrFreeCarCooldown);
        // A claim restarts the cooldown at zero, so a second video at once grants nothing and
        // claimed stays at 1.
        scene.ads.ShowFreeCarVideo(3, () => claimed++);
        Frames(1);
        Assert.Equal(1, claimed);
    }
}
