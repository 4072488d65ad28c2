/*
 * Copies the game's state between GameController, ParkingController and CM_AdController and these
 * serializable fields. SetAllData takes a snapshot. LoadAllData restores the values and then
 * respawns the parked cars.
 */
using System;
using System.Collections.Generic;
using Alrenix.CarMerger;

/// <summary>
/// What DataController saves. Times are kept as DateTime.ToBinary, since JsonUtility does not
/// serialize DateTime.
/// </summary>
[Serializable]
public class GameData
{
    public Value currency;
    public Value lifetimeEarnings;
    public int highestCarLevelUnlock;
    public int watchedTutorial;
    public List<int> carsBought = new List<int>();
    public List<int> carDiscountCounter = new List<int>();
    /// <summary>
    /// The levels of the parked cars, in spot order.
    /// </summary>
    public List<int> parkedCarLevels = new List<int>();
    public long saveTime;
    public float hypermodeDuration;
    public float freeCarCooldown;

    public void SetAllData()
    {
        GameController game = GameController.Instance;
        // Pending currency is folded in: with 500 currency and a pending car price of -100, the
        // save stores 400.
        currency = game.CurrCurrency + game.CurrencyToAdd;
        lifetimeEarnings = game.LifetimeEarnings;
        highestCarLevelUnlock = game.HighestCarLevelUnlock;
        watchedTutorial = game.WatchedTutorial;
        // Copies, so later purchases leave the snapshot unchanged; LoadAllData instead hands its
        // own lists to the game.
        carsBought = new List<int>(game.carsBought);
        carDiscountCounter = new List<int>(game.carDiscountCounter);
        // Cleared first, so repeated saves do not append duplicate levels.
        parkedCarLevels.Clear();
        foreach (ParkingSpot spot in ParkingController.Instance.Spots)
        {
            if (spot.ParkedCar != null)
            {
                parkedCarLevels.Add(spot.ParkedCar.Level);
            }
        }
        saveTime = UnbiasedTime.Instance.Now().ToBinary();
        hypermodeDuration = CM_AdController.Instance.currHypermodeDuration;
        freeCarCooldown = CM_AdController.Instance.CurrFreeCarCooldown;
    }

    public void LoadAllData()
    {
        GameController game = GameController.Instance;
        game.CurrCurrency = currency;
        game.LifetimeEarnings = lifetimeEarnings;
        game.HighestCarLevelUnlock = highestCarLevelUnlock;
        game.WatchedTutorial = watchedTutorial;
        game.carsBought = carsBought;
        game.carDiscountCounter = carDiscountCounter;
        LoadOnlyTime();
        CM_AdController.Instance.currHypermodeDuration = hypermodeDuration;
        CM_AdController.Instance.CurrFreeCarCooldown = freeCarCooldown;
        foreach (int level in parkedCarLevels)
        {
            // Not counted as bought, free and unsaved: the restored counts and currency stay as
            // loaded, and no save runs partway through the load.
            game.SpawnNewCar(level, false, true, false);
        }
    }

    public void LoadOnlyTime()
    {
        GameController.Instance.PrevTime = DateTime.FromBinary(saveTime);
    }

    /// <summary>
    /// Lifetime earnings are never below the saved currency.
    /// </summary>
    public void PrestigeEarningsCheck()
    {
        // Compares against the saved currency field, not the game's current currency.
        if (GameController.Instance.LifetimeEarnings < currency)
        {
            GameController.Instance.LifetimeEarnings = currency;
        }
    }
}
