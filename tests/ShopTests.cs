/*
 * Tests the car shop through clicks on named objects. It checks prices, discount counts, whether
 * buy buttons are interactable, the discount and free-car ads, notifications, and interstitials on
 * opening. Price and CanBuy find a row's text and buy button by object name. StartAtCarLevel sets
 * the level and currency before Awake.
 */
using Alrenix.ComboPool.Ads;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    static string Price(int row) => Find("ShopRow" + row).GetComponentInChildren<TextMeshProUGUI>().text;

    static bool CanBuy(int row) => Find("BuyCar" + row).GetComponent<Button>().interactable;

    /// <summary>
    /// Currency defaults to 500 and is cast to Value before it is set.
    /// </summary>
    MainScene StartAtCarLevel(int highestCarLevel, double currency = 500)
    {
        return StartMain(s =>
        {
            MainScene.Set(s.game, "highestCarLevelUnlock", highestCarLevel);
            MainScene.Set(s.game, "currCurrency", (Alrenix.CarMerger.Value)currency);
        });
    }

    [Fact]
    public void BuyingARowCountsItsDiscountedPriceDownAndParksTheCar()
    {
        StartAtCarLevel(5);
        // One earlier discount on row 1 is expected to show it at 90. With 500 currency, rows 1
        // (90) and 2 (250) can be bought, but row 3 (625) can't.
        scene.game.carDiscountCounter[0] = 1;
        Assert.True(Program.Click("ShopButton"));
        Assert.True(scene.shop.gameObject.activeSelf);
        Assert.Equal("500", scene.shopCurrency.text);
        Assert.Equal("90", Price(1));
        Assert.Equal("250", Price(2));
        Assert.Equal("625", Price(3));
        Assert.True(CanBuy(1));
        Assert.True(CanBuy(2));
        Assert.False(CanBuy(3));

        // Buying row 1 parks a level-0 car in the first spot and counts it in carsBought.
        Assert.True(Program.Click("BuyCar1"));
        Assert.Equal(0, scene.spots[0].ParkedCar.Level);
        Assert.Equal(1, scene.game.carsBought[0]);
        // The currency counts down over two seconds: 500 − 90 = 410.
        Seconds(2);
        Assert.Equal("410", scene.game.CurrCurrency.ValueString);
        Assert.Equal("410", scene.shopCurrency.text);
    }

    [Fact]
    public void DiscountAdTakesTenPercentOffItsRowOnce()
    {
        // With 225 currency, row 2 costs 250 and can't be bought until the ad takes 10% off: 250 ×
        // 0.9 = 225.
        StartAtCarLevel(5, 225);
        Program.Click("ShopButton");
        Assert.Equal("-10%!", Find("AdCar2").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(CanBuy(2));

        Assert.True(Program.Click("AdCar2"));
        Frames(1);
        Assert.Equal("225", Price(2));
        Assert.Equal("-10%", Find("ShopRow2").transform.GetChild(4).GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.True(CanBuy(2));
        // The offer works once, so a second click on the ad fails.
        Assert.False(Program.Click("AdCar2"));
    }

    [Fact]
    public void FreeCarAdParksACarAndClosesTheShop()
    {
        StartAtCarLevel(5);
        // The free-car flag is set directly. Clicking AdCar1 then parks a level-0 car without
        // touching the 500 currency and clears the flag.
        scene.ads.CanGetFreeCar = true;
        Program.Click("ShopButton");
        Seconds(0.5f);
        Assert.True(Program.Click("AdCar1"));
        Frames(1);
        Assert.Equal(0, scene.spots[0].ParkedCar.Level);
        Assert.False(scene.ads.CanGetFreeCar);
        Seconds(0.5f);
        Assert.False(scene.shop.gameObject.activeSelf);
        Assert.Equal("500", scene.game.CurrCurrency.ValueString);
    }

    [Fact]
    public void NoAdAndNoSpaceAreNotified()
    {
        StartAtCarLevel(5);
        Program.Click("ShopButton");
        // Ads are made unavailable after the shop opens, overriding the constructor's setting.
        Ad.Instance.rewardAdAvailable = false;
        scene.shop.HandleRewardedVideoButton(0);
        Assert.Equal("Sorry, Ad is not available", scene.notificationText.text);
        Assert.True(scene.informationPopup.activeSelf);
        // The information popup hides itself after about two seconds.
        Seconds(2.1f);
        Assert.False(scene.informationPopup.activeSelf);

        // Six cars fill all six spots, so the ad reports no space and SpawnNewCar returns null.
        for (int i = 0; i < 6; i++)
        {
            scene.game.SpawnNewCar(0, false, true, false);
        }
        scene.shop.HandleRewardedVideoButton(0);
        Assert.Equal("No more space", scene.notificationText.text);
        Assert.Null(scene.game.SpawnNewCar(0, true, false, true));
    }

    [Fact]
    public void OnlyLaterOpensShowAnInterstitialAndNeverForPremium()
    {
        StartMain();
        // The first open shows no interstitial and the second shows one. Once premium is on, a
        // third open adds none.
        Program.Click("ShopButton");
        Assert.Equal(0, Ad.Instance.interstitialsShown);
        Program.Click("ShopClose");
        Seconds(0.5f);
        Program.Click("ShopButton");
        Assert.Equal(1, Ad.Instance.interstitialsShown);
        Program.Click("ShopClose");
        Seconds(0.5f);
        VoodooSauce.SetPremiumForTests(true);
        Program.Click("ShopButton");
        Assert.Equal(1, Ad.Instance.interstitialsShown);
    }
}
