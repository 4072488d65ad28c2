/*
 * Tests offline crate drops and timed random rewards. Setting PrevTime before the first frame
 * makes the start treat the gap as offline time. The crate count then depends on the minutes, the
 * crate frequency and the PrestigeMode cohort. MassCrateDrop fills empty spots, and CrateLevels
 * samples crate levels over many drops at a given highest car level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RandomRewardTests : GameTest
{
    /// <summary>
    /// Loads Main, backdates PrevTime before the first frame, counts the parked cars and quits, so
    /// one test can call it several times.
    /// </summary>
    int OfflineCrates(Action<MainScene> change, double minutesSinceSave)
    {
        LoadMain(change);
        scene.game.PrevTime = DateTime.Now.AddMinutes(-minutesSinceSave);
        Frames(1);
        int crates = ParkedCars();
        Engine.Quit();
        return crates;
    }

    [Fact]
    public void OfflineCratesDropAndARewardAppearsPastItsRandomTime()
    {
        LoadMain();
        // Ninety-five offline minutes at the default frequency are expected to give 3 crates.
        scene.game.PrevTime = DateTime.Now.AddMinutes(-95);
        Frames(1);
        Assert.Equal(3, ParkedCars());
        Car crate = scene.spots[0].ParkedCar;
        Assert.True(crate.giftWrapped);
        Assert.Equal("crate", crate.giftWrapping.sprite.name);
        Assert.Equal("crate_shadow", scene.spots[0].occupiedSprite.sprite.name);
        // Crates start high above their spot and come to rest within one second.
        Assert.True(crate.transform.position.y > 40);
        Seconds(1);
        Assert.True(crate.transform.position.y < 1);

        // The first reward comes within 91 s; a second may follow it, so the frames stop at the first.
        bool GoldTruck() => Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Any(o => o.name == "GoldTruck" && o.scene.name == "Main");
        // Each frame lasts one second. The loop ends at 91 seconds, when the gold truck appears,
        // or when a fourth car is parked.
        for (int second = 0; second < 91 && !GoldTruck() && ParkedCars() == 3; second++)
        {
            Frames(1, 1f);
        }
        // Exactly one kind of reward must have come: either the gold truck or a fourth car, not
        // both and not neither.
        Assert.True(GoldTruck() ^ ParkedCars() == 4);
    }

    [Fact]
    public void NoOfflineCratesWithoutFrequencyForAFutureSaveOrOutsideTheCohort()
    {
        Assert.Equal(0, OfflineCrates(s => MainScene.Set(s.rewards, "crateSpawnFrequency", 0), 95));
        // A negative minute count puts the save time in the future.
        Assert.Equal(0, OfflineCrates(null, -95));
        // With only TimelyChallenges in the cohorts, PrestigeMode is off and no crates drop.
        NewProcess("TimelyChallenges");
        Assert.Equal(0, OfflineCrates(null, 95));
    }

    [Fact]
    public void CrateDropsStopWhenTheSpotsAreFullAndStayWithinTheirLevels()
    {
        StartMain();
        // Ten drops onto six free spots are expected to stop at six.
        scene.rewards.MassCrateDrop(10);
        Assert.Equal(6, ParkedCars());

        // At level 9 the crates range over levels 0 to 3; at level 15 they range over 4 to 8.
        Assert.Equal(new[] { 0, 1, 2, 3 }, CrateLevels(9));
        Assert.Equal(new[] { 4, 5, 6, 7, 8 }, CrateLevels(15));
    }

    int[] CrateLevels(int highestCarLevel)
    {
        scene.game.HighestCarLevelUnlock = highestCarLevel;
        var levels = new SortedSet<int>();
        // Forty rounds of six crates give 240 samples, so each level in the range is very likely
        // to appear.
        for (int round = 0; round < 40; round++)
        {
            foreach (ParkingSpot spot in scene.spots)
            {
                // Spots are emptied each round so that all six drops can land.
                spot.ParkedCar = null;
            }
            scene.rewards.MassCrateDrop(6);
            levels.UnionWith(scene.spots.Where(s => s.ParkedCar != null).Select(s => s.ParkedCar.Level));
        }
        return levels.ToArray();
    }
}
