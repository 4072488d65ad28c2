/*
 * Debug harness that sends stat updates to DailyChallengeManager and exposes inspector buttons for
 * its other entry points. Key presses mapped in messages, or an optional endless coroutine, send
 * random values. UpdateStat ignores input until the manager is initialized, so initialization must
 * run first.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DailyChallenges
{
    public class DailyChallengeTester : MonoBehaviour
    {
        public List<MessageTest> messages;

        public bool automaticallyTestChallenges;

        // Update is called once per frame
        void Update()
        {
            foreach (MessageTest message in messages)
            {
                if (Input.GetKeyDown(message.keycode))
                {
                    Debug.Log("Updating stat:" + message.statType);
                    if (message.hasSecondValue)
                    {
                        // Integer Random.Range excludes its maximum, so the value is 1 to 9, and
                        // the second value must equal a challenge's rolled second value to count.
                        DailyChallengeManager.UpdateStat(message.statType, UnityEngine.Random.Range(1, 10), message.secondValue);
                    }
                    else
                    {
                        DailyChallengeManager.UpdateStat(message.statType, UnityEngine.Random.Range(1, 10), 0);
                    }
                }
            }
        }

        private void Start()
        {
            if (automaticallyTestChallenges)
            {
                StartCoroutine(TestChallenges());
            }
        }

        IEnumerator TestChallenges()
        {
            while (true)
            {
                // Every StatOptions value gets a random amount and a random second value every two
                // seconds, so challenges with a second value progress only when the roll happens
                // to match.
                foreach (StatOptions statType in Enum.GetValues(typeof(StatOptions)))
                {
                    DailyChallengeManager.UpdateStat(statType, UnityEngine.Random.Range(1, 10), UnityEngine.Random.Range(1, 10));
                }
                yield return new WaitForSeconds(2f);
            }
        }

        [Button(ButtonSizes.Small)]
        public void InitializeDailyChallengeData()
        {
            DailyChallengeManager.InitializeDailyChallengeManager();
        }

        [Button(ButtonSizes.Small)]
        public void SaveDailyChallengeData()
        {
            DailyChallengeManager.SaveChallengeData();
        }

        [Button(ButtonSizes.Small)]
        [ShowIf("ChallengesToCollect")]
        public void CollectCompletedChallenges()
        {
            // Tries every slot, and the manager skips slots that are not completed or are already
            // collected.
            for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
            {
                DailyChallengeManager.CollectDailyChallenge(i);
            }
        }
        [Button(ButtonSizes.Small)]
        public void LogChallengeInfo()
        {
            DailyChallengeManager.DebugPrintActiveChallenges();
        }

        /// <summary>
        /// Drives the ShowIf on the collect button, which appears only while a completed challenge
        /// is still uncollected.
        /// </summary>
        bool ChallengesToCollect()
        {
            return DailyChallengeManager.ChallengesCompleted();
        }
    }

    [Serializable]
    public class MessageTest
    {
        public KeyCode keycode;
        public StatOptions statType;
        public bool hasSecondValue;

        [ShowIf("hasSecondValue")]
        public int secondValue;
    }
}
