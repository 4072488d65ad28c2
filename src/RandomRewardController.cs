/*
 * Drops random rewards during play and crate rewards for time spent offline. A timer coroutine run
 * through MEC adds up elapsed time until a random threshold, then ChooseRandomReward picks an
 * enabled reward and sets a new threshold. Crates are spawned as gift-wrapped cars above the first
 * free parking spot, with a level drawn by GetCarLevel. Offline and mass drops repeat this until
 * the count is reached or no spot is free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class RandomRewardController : MonoBehaviour
{
    [Header("Sprite Settings")]
    [SerializeField] Sprite crateSprite;

    [Header("Offline Crate Drops")]
    [SerializeField] int crateSpawnFrequency;

    float currTime;
    int randomTime;
    bool canSpawn;

    enum RandomReward {CrateDrop, GoldTruck, FlyingObject}
    RandomReward randomReward;

    [Header("Crate Drop Settings")]
    [SerializeField] float startPercentage = 75;
    [SerializeField] int minTime = 30;
    [SerializeField] int maxTime = 90;
    [SerializeField] float crateSpawnWaitTime = 5;
    /// <summary>
    /// Indexed like RandomReward: crate, gold truck, flying object; Start enables the first two.
    /// </summary>
    bool[] possibleReward = new bool[3];

    [Header("Spawnable Rewards")]
    [SerializeField] GameObject goldTruck;
    [SerializeField] GameObject flyingObject;

    private void Start()
    {
        possibleReward[0] = true;
        possibleReward[1] = true;

        Timing.RunCoroutine(RandomRewardTimer());

        if (GameController.Instance.WatchedTutorial == 1 && VoodooSauce.IsPlayerPartOfCohort("PrestigeMode"))
        {
            CalculateOfflineCrateDrops(GameController.Instance.PrevTime);
        }
    }

    public void CalculateOfflineCrateDrops(DateTime prevTime)
    {
        if (crateSpawnFrequency == 0)
        {
            return;
        }

        TimeSpan timeDifference = UnbiasedTime.Instance.Now() - prevTime;
        // The elapsed minutes are floored per crate; 95 minutes with a frequency of 30 gives 3
        // crates.
        int amountToSpawn = Mathf.FloorToInt((float)timeDifference.TotalMinutes / crateSpawnFrequency);

        for (int i = 0; i < amountToSpawn; i++)
        {
            if (!SpawnCrateObject())
            {
                break;
            }
        }
    }

    public void MassCrateDrop(int amountToSpawn)
    {
        for (int i = 0; i < amountToSpawn; i++)
        {
            if(!SpawnCrateObject())
            {
                break;
            }
        }
    }

    public float GetCrateSpawnFrequency()
    {
        return crateSpawnFrequency;
    }

    IEnumerator<float> RandomRewardTimer()
    {
        randomTime = UnityEngine.Random.Range(minTime, maxTime);

        while (true)
        {
            // currTime is reset only when a reward is chosen, so when the tutorial check or an
            // open UI blocks it, the coroutine waits crateSpawnWaitTime and tries again.
            if (currTime > randomTime)
            {
                if (GameController.Instance.WatchedTutorial != 0 && !GameController.Instance.UIIsOpen)
                {
                    ChooseRandomReward();
                }
                
                yield return Timing.WaitForSeconds(crateSpawnWaitTime);
            }
            else
            {
                currTime += Time.deltaTime;

            }

            yield return Timing.WaitForSeconds(Time.deltaTime);
        }
    }

    void ChooseRandomReward()
    {
        // Starts at a random index from 0 to 2 and walks forward, wrapping past 2, to the first
        // enabled entry within three tries; starting at 2 lands on 0, the crate.
        int randReward = UnityEngine.Random.Range(0, 3);

        for (int i = 0; i < 3; i++)
        {
            if (possibleReward[randReward])
            {
                randomTime = UnityEngine.Random.Range(minTime, maxTime);
                currTime = 0;

                switch (randReward)
                {
                    // The crate's success result is ignored here, so the timer restarts even when
                    // no spot was free.
                    case 0: SpawnCrateObject(); return;
                    case 1: SpawnGoldTruck(); return;
                    case 2: SpawnFlyingObject(); return;
                }
            }
            else
            {
                randReward++;
            }

            if (randReward > 2)
            {
                randReward = 0;
            }
        }
    }

    bool SpawnCrateObject()
    {
        ParkingSpot parkingSpot = ParkingController.Instance.GetFirstAvailableSpot();

        if (parkingSpot == null)
        {
            return false;
        }
        else
        {
            Car spawnedCar = GameController.Instance.SpawnNewCar(GetCarLevel(), false, true, true);

            spawnedCar.isGiftBox = false;
            spawnedCar.giftWrapped = true;
            spawnedCar.giftWrapping.sprite = crateSprite;
            spawnedCar.CurrParkingSpot.occupiedSprite.sprite = spawnedCar.giftWrappingShadow;

            spawnedCar.transform.position = parkingSpot.transform.position + Vector3.up * 50;

            return true;
        }
    }

    void SpawnGoldTruck()
    {
        Instantiate(goldTruck.gameObject);
    }

    void SpawnFlyingObject()
    {
    }

    /// <summary>
    /// Picks a level around half of base = GetHighestCarLevel() - 4. Below 6 the range is 0 to
    /// addCarLevel; otherwise it is addCarLevel ± 2, clamped to 0..base. A roll in [0,
    /// startPercentage] is checked from the top level down against thresholds that grow by
    /// chancePerLevel, so the top level gets a tenth of the roll and the others share the remaining
    /// 90%. With base 5 and startPercentage 75 the range is 0..3, and thresholds 7.5, 30, 52.5 and
    /// 75 give level 3 at 10% and levels 2, 1 and 0 at 30% each.
    /// </summary>
    int GetCarLevel()
    {
        // The division is a float one, so CeilToInt rounds up. For example, 9 - 4 = 5 gives 3.
        int addCarLevel = Mathf.CeilToInt((GameController.Instance.GetHighestCarLevel() - 4)/2f);
        int minSpawnLevel = 0;
        int maxSpawnLevel = 0;

        if (GameController.Instance.GetHighestCarLevel() - 4 < 6)
        {
            minSpawnLevel = 0;
            maxSpawnLevel = addCarLevel;
        }
        else
        {
            minSpawnLevel = Mathf.Clamp(addCarLevel - 2, 0, 100);

            maxSpawnLevel = Mathf.Clamp(addCarLevel + 2, 0, GameController.Instance.GetHighestCarLevel() - 4);
        }

        float spawnCarLevel = UnityEngine.Random.Range(0, startPercentage);
        float chancePerLevel = (startPercentage * 0.9f) / (maxSpawnLevel - minSpawnLevel);
        int currLevel = maxSpawnLevel - minSpawnLevel;
        
        int returnValue = 0;

        for (int i = maxSpawnLevel; i >= minSpawnLevel; i--)
        {
            if (spawnCarLevel <= startPercentage - (chancePerLevel * currLevel))
            {
                returnValue = i;
                break;
            }
            else
            {
                currLevel--;
            }
        }

        return returnValue;
    }
}
