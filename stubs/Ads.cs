// Stand-in for the ad service (Alrenix.ComboPool.Ads): no ads can be shown here. An ad "returns"
// on a later frame, as a real one does once watched; a rewarded ad is available and watched through
// unless a test says otherwise.
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace Alrenix.ComboPool.Ads
{
    public class Ad
    {
        public static Ad Instance { get; } = new Ad();

        public bool rewardAdAvailable = true;
        public bool rewardAdWatched = true;
        public int interstitialsShown;

        public bool RewardAdIsAvailable() => rewardAdAvailable;

        public void ShowRewardAd(Action<bool> onCompleted)
        {
            bool success = rewardAdAvailable && rewardAdWatched;
            Debug.Log("Ad: rewarded video, watched: " + success);
            Timing.RunCoroutine(NextFrame(() => onCompleted(success)));
        }

        public void ShowInterstitialAd(Action onCompleted)
        {
            interstitialsShown++;
            Debug.Log("Ad: interstitial");
            Timing.RunCoroutine(NextFrame(() => onCompleted?.Invoke()));
        }

        static IEnumerator<float> NextFrame(Action action)
        {
            yield return 0f;
            action();
        }
    }
}
