/*
 * Drives the level-up popup in the Main scene. Each test sets the highest car level before Awake
 * through StartMain's change hook, then shows the popup. It checks which unlock panels appear, the
 * currency reward, the interstitial count on closing, and the spot that gets highlighted
 * afterwards.
 */
using Alrenix.CarMerger;
using Alrenix.ComboPool.Ads;
using Xunit;

public class LevelPopupTests : GameTest
{
    [Fact]
    public void PastLevelTwelveItRewardsCurrencyAndClosingHighlightsTheNewSpot()
    {
        StartMain(s => MainScene.Set(s.game, "highestCarLevelUnlock", 12));
        scene.levelPopup.ShowLevelPopup();
        Assert.True(scene.levelPopup.IsActive);
        Assert.True(scene.game.UIIsOpen);
        Assert.False(scene.foldoutMenu.activeSelf);
        Assert.False(scene.unlockRaceSpot.activeSelf);
        Assert.False(scene.unlockParkingSpot.activeSelf);
        Assert.True(scene.unlockCurrencyReward.activeSelf);
        // The reward is expected to be twice the shop price of car index 8, and the popup text
        // shows that same value.
        Value reward = scene.game.GetShopCarPrice(8) * 2d;
        Assert.True(scene.game.CurrencyToAdd == reward);
        Assert.Equal(reward.ValueString, scene.levelRewardCurrency.text);
        Seconds(0.5f);

        Assert.True(Program.Click("LevelPopupClose"));
        // GameTest's constructor resets interstitialsShown to 0 and premium to false, so closing
        // is expected to count exactly one interstitial.
        Assert.Equal(1, Ad.Instance.interstitialsShown);
        Seconds(0.5f);
        Assert.False(scene.levelPopup.gameObject.activeSelf);
        Assert.True(scene.foldoutMenu.activeSelf);
        Assert.False(scene.game.UIIsOpen);
        // Once the close has played out, spot 5 is expected at scale 1.2 with its parking sign
        // raised to 0.3.
        Assert.Equal(1.2f, scene.spots[5].transform.localScale.x, 3);
        Assert.Equal(0.3f, scene.spots[5].parkingSign.transform.localPosition.y, 3);
    }

    [Fact]
    public void PastLevelTenOnlyTheRaceSpotGoesAndPremiumSeesNoInterstitial()
    {
        StartMain(s => MainScene.Set(s.game, "highestCarLevelUnlock", 10));
        // Premium is switched on after start but before the popup shows.
        VoodooSauce.SetPremiumForTests(true);
        scene.levelPopup.ShowLevelPopup();
        Assert.False(scene.unlockRaceSpot.activeSelf);
        Assert.True(scene.unlockParkingSpot.activeSelf);
        Assert.False(scene.unlockCurrencyReward.activeSelf);
        Assert.True(scene.game.CurrencyToAdd == (Value)0);
        // HideLevelPopup is called directly rather than by a click; with premium, the count stays
        // at its reset value of 0.
        scene.levelPopup.HideLevelPopup();
        Assert.Equal(0, Ad.Instance.interstitialsShown);
    }
}
