using System;
using System.Collections;
using System.Collections.Generic;
using Alrenix.CarMerger;
using DailyChallenges;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton holding the player's progress: currency, car levels and the cars bought, plus the
/// hypermode controls.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    [Header("Progress")]
    [SerializeField] Value currCurrency;
    [SerializeField] Value lifetimeEarnings;
    /// <summary>
    /// 0-based; the current level is one above it.
    /// </summary>
    [SerializeField] int highestCarLevelUnlock;
    [SerializeField] int watchedTutorial;
    /// <summary>
    /// One entry per car level.
    /// </summary>
    public List<int> carsBought = new List<int>();
    public List<int> carDiscountCounter = new List<int>();

    [Header("Cars")]
    [SerializeField] Car carPrefab;
    [SerializeField] Sprite[] isoSprites;
    [SerializeField] double baseCarPrice = 100;
    [Tooltip("Price growth per car level.")]
    [SerializeField] double carLevelPriceFactor = 2.5;
    [Tooltip("Price growth per car of that level already bought.")]
    [SerializeField] double carBoughtPriceFactor = 1.1;

    [Header("Hypermode")]
    public Image hypermodeButtonImg;
    public GameObject hypermodeTimeRemainingParent;
    public TextMeshProUGUI hypermodeTimeRemaining;

    public Value CurrCurrency { get { return currCurrency; } set { currCurrency = value; } }
    public Value LifetimeEarnings { get { return lifetimeEarnings; } set { lifetimeEarnings = value; } }
    public int HighestCarLevelUnlock { get { return highestCarLevelUnlock; } set { highestCarLevelUnlock = value; } }
    public int WatchedTutorial { get { return watchedTutorial; } set { watchedTutorial = value; } }
    public int CurrLevel { get { return highestCarLevelUnlock + 1; } }

    /// <summary>
    /// Pending currency, which the shop counts into CurrCurrency.
    /// </summary>
    public Value CurrencyToAdd { get; set; }
    public bool UIIsOpen { get; set; }
    /// <summary>
    /// The time of the last save; now for a game never saved.
    /// </summary>
    public DateTime PrevTime { get; set; }
    public float HypermodeTimescale { get; set; } = 1f;
    public float HypermodeTrailTime { get; set; } = 0.05f;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        PrevTime = UnbiasedTime.Instance.Now();
    }

    void Start()
    {
        StartCoroutine(InitializeDailyChallenges());
    }

    /// <summary>
    /// Waits one frame, so every custom value has registered in its own Start.
    /// </summary>
    IEnumerator InitializeDailyChallenges()
    {
        yield return null;
        DailyChallengeManager.InitializeDailyChallengeManager();
    }

    void OnApplicationQuit()
    {
        DataController.Instance.Save();
        DailyChallengeManager.SaveChallengeData();
    }

    public int GetHighestCarLevel()
    {
        return highestCarLevelUnlock;
    }

    public bool CheckCarUnlocked(int _level)
    {
        return _level <= highestCarLevelUnlock;
    }

    public Sprite GetIsoSprite(int _level)
    {
        return isoSprites[_level];
    }

    public Value GetShopCarPrice(int _level)
    {
        return baseCarPrice * Math.Pow(carLevelPriceFactor, _level) * Math.Pow(carBoughtPriceFactor, carsBought[_level]);
    }

    /// <summary>
    /// Parks a new car on the first free spot; null when there is none. Unless free, its discounted
    /// price is queued as negative pending currency.
    /// </summary>
    public Car SpawnNewCar(int _level, bool _bought, bool _free, bool _save)
    {
        ParkingSpot spot = ParkingController.Instance.GetFirstAvailableSpot();
        if (spot == null)
            return null;

        if (!_free)
        {
            CurrencyToAdd -= GetShopCarPrice(_level) * Mathf.Clamp(1 - carDiscountCounter[_level] * 0.1f, 0.9f, 1f);
        }
        if (_bought)
        {
            carsBought[_level]++;
        }

        Car car = Instantiate(carPrefab);
        car.Level = _level;
        car.GetComponent<SpriteRenderer>().sprite = GetIsoSprite(_level);
        car.transform.position = spot.transform.position;
        car.CurrParkingSpot = spot;
        spot.ParkedCar = car;

        if (_save)
        {
            DataController.Instance.Save();
        }
        return car;
    }

    public void HandleHypermodeButton()
    {
        CM_AdController.Instance.ShowHypermodeVideo(CompletedHypermodeAdWatch);
    }

    public void CompletedHypermodeAdWatch()
    {
        AudioController.Play("sfx_hypermode");
    }
}
