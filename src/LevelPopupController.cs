/*
 * Shows and hides the level-up popup and grants its currency reward. ShowLevelPopup closes the
 * foldout menu, flags the UI as open, plays the "LevelUp" tweens forward and picks which unlock
 * entry to show from the current level. HideLevelPopup undoes those steps, may show an
 * interstitial and highlights the last unlocked parking spot. Both methods read and write shared
 * state on GameController.
 */
using Alrenix.CarMerger;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelPopupController : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake registers itself; later ones leave it unchanged.
    /// </summary>
    public static LevelPopupController Instance = null;

    [SerializeField] DOTweenAnimation bgAnim;

    [Header("Unlockables")]
    [SerializeField] GameObject unlockRaceSpot;
    [SerializeField] GameObject unlockParkingSpot;
    [SerializeField] GameObject unlockCurrencyReward;
    [SerializeField] TextMeshProUGUI currencyValue;

    bool isActive;
    public bool IsActive { get => isActive; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Deactivated on wake so the popup stays hidden until ShowLevelPopup turns it on.
        gameObject.SetActive(false);
    }

    public void ShowLevelPopup()
    {
        if (FoldoutMenu.Instance != null)
        {
            FoldoutMenu.Instance.DeactivateFoldout();
        }


        isActive = true;
        gameObject.SetActive(true);
        bgAnim.DOPlayForwardAllById("LevelUp");

        GameController.Instance.UIIsOpen = true;

        AudioController.Play("sfx_unlock");

        // The activeSelf checks make each swap happen once; after level 10 the race-spot entry is
        // hidden and later calls skip it.
        if (GameController.Instance.CurrLevel > 10 && unlockRaceSpot.activeSelf)
        {
            unlockRaceSpot.gameObject.SetActive(false);
        }

        // After level 12 the parking-spot entry is replaced by the currency reward entry.
        if (GameController.Instance.CurrLevel > 12 && unlockParkingSpot.activeSelf)
        {
            unlockParkingSpot.gameObject.SetActive(false);
            unlockCurrencyReward.gameObject.SetActive(true);
        }

        if (unlockCurrencyReward.gameObject.activeSelf)
        {
            // The reward is twice the shop price of level HighestCarLevelUnlock - 4 and is queued
            // in CurrencyToAdd rather than added to CurrCurrency; a value of 9 doubles the price
            // of level 5.
            Value rewardCurrency = GameController.Instance.GetShopCarPrice(GameController.Instance.HighestCarLevelUnlock - 4) * 2d;
            currencyValue.text = rewardCurrency.ValueString;
            GameController.Instance.CurrencyToAdd += rewardCurrency;
        }
    }

    public void HideLevelPopup()
    {
        GameController.Instance.UIIsOpen = false;

        AudioController.Play("sfx_button");

        if (FoldoutMenu.Instance != null)
        {
            FoldoutMenu.Instance.ActivateFoldout();
        }

        if (GameController.Instance.CurrLevel > 3 && !VoodooSauce.IsPremium())
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdShown:Interstitial:LevelPopupClose");
            CM_AdController.Instance.ShowInterstitial();
        }

        isActive = false;
        bgAnim.DOPlayBackwardsAllById("LevelUp");

        if (GameController.Instance.CurrLevel <= 15)
        {
            ParkingController.Instance.LastUnlockedSpot.GetComponent<DOTweenAnimation>().DORestartById("HighlightAfterLevelup");
            ParkingController.Instance.LastUnlockedSpot.parkingSign.DOPlayForward();
        }
    }
}
