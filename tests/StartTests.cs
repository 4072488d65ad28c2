/*
 * Tests a full start through Program.Start. The splash fades over Main and is destroyed, each
 * controller's Instance matches the scene's, input opens the shop, and quitting writes the save.
 * The second test checks the notification icon's pulse, the reward label's reset on disable and
 * its tween on enable, and what survives loading the Next scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashFadesOutOverMainAndQuitSaves()
    {
        scene = Program.Start();
        var splash = (SplashScreenHelper)Resources.FindObjectsOfTypeAll(typeof(SplashScreenHelper)).Single();
        Assert.True(splash.AndroidObject.activeSelf);
        Frames(10);
        // After ten frames the splash is mid-fade. Within 0.6 s more it is destroyed, which
        // Unity's overloaded == reports as null.
        Assert.InRange(splash.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Seconds(0.6f);
        Assert.True(splash == null);

        Assert.False(scene.shop.gameObject.activeSelf);
        Assert.False(scene.levelPopup.gameObject.activeSelf);
        Assert.Same(scene.game, GameController.Instance);
        Assert.Same(scene.parking, ParkingController.Instance);
        Assert.Same(scene.ads, CM_AdController.Instance);
        Assert.Same(scene.shop, ShopPopupController.Instance);
        Assert.Same(scene.levelPopup, LevelPopupController.Instance);
        Assert.Same(scene.data, DataController.Instance);

        Program.Input("ShopButton");
        Assert.True(scene.shop.gameObject.activeSelf);
        // Quitting is expected to save, which creates data.txt.
        Engine.Quit();
        Assert.True(File.Exists(saveFolder + "/data.txt"));
    }

    [Fact]
    public void SmallComponentsKeepTheirObjectPulseAndRestart()
    {
        StartMain();
        // The shop's discount offer lights up the notification icon, which pulses.
        Assert.True(scene.notificationIcon.activeSelf);
        // Samples the icon's x scale over 60 frames. The peak must reach 1.09 to 1.1, and the
        // second half must dip back near 1.
        var scales = Enumerable.Range(0, 60).Select(i =>
        {
            Frames(1);
            return scene.notificationIcon.transform.localScale.x;
        }).ToArray();
        Assert.InRange(scales.Max(), 1.09f, 1.1f);
        Assert.InRange(scales.Skip(30).Min(), 1f, 1.01f);

        Transform label = scene.rewardText.transform.GetChild(0);
        Seconds(0.5f);
        Assert.Equal(1f, label.localPosition.y, 3);
        // Disabling resets the label's local position, and enabling resets its scale from 5 to 1.
        // The tween then brings y to 1 and the scale to 1.3.
        scene.rewardText.gameObject.SetActive(false);
        Assert.Equal(new Vector3(-0.132f, 0f, 0f), label.localPosition);
        label.localScale = Vector3.one * 5;
        scene.rewardText.gameObject.SetActive(true);
        Assert.Equal(1f, label.localScale.x);
        Seconds(0.5f);
        Assert.Equal(1f, label.localPosition.y, 3);
        Assert.Equal(1.3f, label.localScale.x, 3);

        // After Next loads, the data controller is expected to remain while the game controller is
        // destroyed.
        Engine.LoadScene("Next", () => { });
        Assert.True(scene.data != null);
        Assert.True(scene.game == null);
    }
}
