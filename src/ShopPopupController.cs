/*
 * Runs the car shop popup: row prices with ad-earned discounts, buy buttons enabled by what the
 * player can afford, placeholder rows for locked cars, rewarded-ad buttons and the count-up of
 * pending currency. Start builds the rows and hides the shop. While the shop is active, Update
 * rebuilds the rows whenever CurrCurrency plus CurrencyToAdd changes. ShowShop marks the UI open,
 * may show an interstitial and starts CurrencyUpdate, which HideShop stops. Counters, prices and
 * sprites come from GameController, and the ad callbacks change carDiscountCounter and rebuild the
 * rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alrenix.CarMerger;
using DG.Tweening;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopupController : MonoBehaviour
{
    public static ShopPopupController Instance = null;

    [Header("RI")]
    public Sprite rewardedInterstitialSprite;
    public Sprite rewardedVideoSprite;

    [Header("Cant Buy")]
    [SerializeField] Image[] carSilhouettes;
    [SerializeField] TextMeshProUGUI[] carLevels;
    [SerializeField] GameObject[] cantBuyButtons;

    [Header("other")]
    [SerializeField] GameObject[] rows;
    [SerializeField] GameObject[] adButtons;
    [SerializeField] TextMeshProUGUI currency;
    [SerializeField] DOTweenAnimation bgAnim;
    [SerializeField] ScrollRect scrollView;
    [SerializeField] GameObject notificationIcon;
    [SerializeField] VideoAdButtonDisabler shopNotificationDisabler;

    private Value prevCurrency;
    private bool watchedAd;

    /// <summary>
    /// Persisted as the "OpenedShop" PlayerPref; it is 0 until the shop is first opened.
    /// </summary>
    int openedShop;
    /// <summary>
    /// Row offered a 10% discount for a rewarded ad; it is set in SetupShop and read by the ad
    /// handlers.
    /// </summary>
    int discountCarLevel;
    int interstitialCar;

    Coroutine currencyUpdateRoutine;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        openedShop = PlayerPrefs.GetInt("OpenedShop");
    }

    void Start()
    {
        SetupShop();
        bgAnim.DOPlayBackwardsAllById("Shop");
        StopCoroutine(CurrencyUpdate());
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Update runs only while the shop is active; the sum includes pending currency, so the
        // rows react while it counts up.
        if (prevCurrency != GameController.Instance.CurrCurrency + GameController.Instance.CurrencyToAdd && gameObject.activeSelf)
        {
            SetupShop();
        }

        prevCurrency = GameController.Instance.CurrCurrency + GameController.Instance.CurrencyToAdd;
    }

    /// <summary>
    /// Resets every row to a black, locked state, then opens the row four levels below each
    /// unlocked car. Unlocked car 6 opens row 2, and cars 0 to 4 all clamp to row 0. cantBuyLevel
    /// ends as the row opened by the last unlocked index. After that the method chooses which ad
    /// buttons and whether the notification icon show.
    /// </summary>
    void SetupShop()
    {
        SetPrices();

        int cantBuyLevel = 0;

        for (int i = 0; i < rows.Length; i++)
        {
            // Child 0 is the car image, child 3 holds a label and child 4 the percentage badge.
            rows[i].transform.GetChild(0).GetComponent<Image>().color = Color.black;
            rows[i].GetComponentInChildren<Button>().interactable = false;
            rows[i].transform.GetChild(4).gameObject.SetActive(false);

            if(GameController.Instance.CheckCarUnlocked(i))
            {
                rows[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                
                cantBuyButtons[i].gameObject.SetActive(true);
                int currentRow = i;
                currentRow -= 4;
                currentRow = Mathf.Clamp(currentRow, 0, rows.Length);
                cantBuyLevel = currentRow;
                cantBuyButtons[currentRow].gameObject.SetActive(false);

                // Each discount step is 10% and the badge is capped at 10, so a counter of 1 shows
                // "-10%".
                if (GameController.Instance.carDiscountCounter[currentRow] > 0)
                {
                    rows[currentRow].transform.GetChild(4).gameObject.SetActive(true);
                    rows[currentRow].transform.GetChild(4).GetComponentInChildren<TextMeshProUGUI>().text = "-" + Mathf.Clamp((float)Math.Round(GameController.Instance.carDiscountCounter[currentRow]*0.1f*100, 2),0,10) + "%";
                }
                else if(GameController.Instance.carDiscountCounter[currentRow] == 0)
                {
                    rows[currentRow].transform.GetChild(4).gameObject.SetActive(false);
                    rows[currentRow].transform.GetChild(3).GetComponentInChildren<TextMeshProUGUI>().text = "FREE!";
                }
                
                // The price here is scaled by the discount counter of row currentRow, as the row
                // shows it.
                if (GameController.Instance.CurrCurrency + GameController.Instance.CurrencyToAdd < GameController.Instance.GetShopCarPrice(currentRow) * Mathf.Clamp((1f-GameController.Instance.carDiscountCounter[currentRow]*0.1f),0.9f,1f))
                {                 
                    // With a price of 1000 and one discount, the player needs 900, counting
                    // CurrencyToAdd.
                    rows[currentRow].GetComponentInChildren<Button>().interactable = false;
                }
                else
                {
                    rows[currentRow].GetComponentInChildren<Button>().interactable = true;
                }

                // Unlocked rows lose their ad button here; the discount and free-car logic below
                // may turn one back on.
                if(adButtons[currentRow].activeSelf)
                {
                    adButtons[currentRow].SetActive(false);
                }
            }
        }

        // The free-car ad button goes two rows below the last opened row; row 6 gives row 4, and
        // small values clamp to 0.
        cantBuyLevel = Mathf.Clamp(cantBuyLevel - 2, 0, 1000);

        // The discount row is GetHighestCarLevel() - 4 but at least 1; a highest level of 9 gives
        // row 5.
        discountCarLevel = Mathf.Clamp(GameController.Instance.GetHighestCarLevel() - 4, 1, GameController.Instance.GetHighestCarLevel() - 4);

        if (adButtons.Length > 0)
        {
            // A row's discount ad is offered only while its counter is below 1 and a rewarded ad
            // is available.
            if (GameController.Instance.carDiscountCounter[discountCarLevel] < 1 && Alrenix.ComboPool.Ads.Ad.Instance.RewardAdIsAvailable())
            {
                rows[discountCarLevel].transform.GetChild(3).GetComponentInChildren<TextMeshProUGUI>().text = "-10%!";
                adButtons[discountCarLevel].SetActive(true);
            }
            else
            {
                rows[discountCarLevel].transform.GetChild(3).GetComponentInChildren<TextMeshProUGUI>().text = "FREE!";
                adButtons[discountCarLevel].SetActive(false);
            }
        }

        if (adButtons.Length > 0 && Alrenix.ComboPool.Ads.Ad.Instance.RewardAdIsAvailable())
        {
            // The icon lights when a free car can be claimed or the discount button is showing;
            // with no rewarded ad, both are off.
            if (CM_AdController.Instance.CanGetFreeCar)
            {
                notificationIcon.SetActive(true);
                adButtons[cantBuyLevel].SetActive(true);
            }
            else
            {
                notificationIcon.SetActive(false);

                if(adButtons[discountCarLevel].activeSelf && Alrenix.ComboPool.Ads.Ad.Instance.RewardAdIsAvailable())
                {
                    notificationIcon.SetActive(true);
                }
                adButtons[cantBuyLevel].SetActive(false);
            }
        }
        else if(adButtons.Length > 0)
        {
            notificationIcon.SetActive(false);
            adButtons[cantBuyLevel].SetActive(false);
        }
    }

    void SetPrices()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            // The price shown is the base price times 1 - 0.1 per discount, rounded to two places
            // and kept in 0.9..1. Each placeholder i shows car i + 5 if carsBought holds that
            // many, else the last car with "?"; row 0 shows sprite 4 labelled "5".
            rows[i].GetComponentInChildren<TextMeshProUGUI>().text = (GameController.Instance.GetShopCarPrice(i) * Mathf.Clamp((float)Math.Round(1 - (GameController.Instance.carDiscountCounter[i] * 0.1f), 2), 0.9f, 1f)).ValueString;
            rows[i].transform.GetChild(0).GetComponent<Image>().sprite = GameController.Instance.GetIsoSprite(i);
            int j = i + 5;

            if (j <= GameController.Instance.carsBought.Count)
            {
                carSilhouettes[i].sprite = GameController.Instance.GetIsoSprite(j-1);
                carLevels[i].text = j + string.Empty;
            }
            else
            {
                carSilhouettes[i].sprite = GameController.Instance.GetIsoSprite(GameController.Instance.carsBought.Count - 1);
                carLevels[i].text = "?"; 
            }
        }
    }

    public void HandleBuy(int _rowId)
    {
        GameController.Instance.SpawnNewCar(_rowId, true, false, true);
        SetupShop();
    }

    public void HandleRewardedVideoButton(int _rowId)
    {
        // The discount row takes precedence; other rows need a free parking spot and an available
        // ad before the free-car video plays.
        if (Alrenix.ComboPool.Ads.Ad.Instance.RewardAdIsAvailable() && _rowId == discountCarLevel)
        {
            Alrenix.ComboPool.Ads.Ad.Instance.ShowRewardAd(CompletedRewardedVideoDiscount);
        }
        else if (ParkingController.Instance.GetFirstAvailableSpot() == null)
        {
            InformationPopupController.Instance.ShowNotification("No more space");
        }
        else if (!Alrenix.ComboPool.Ads.Ad.Instance.RewardAdIsAvailable())
        {
            InformationPopupController.Instance.ShowNotification("Sorry, Ad is not available");
            adButtons[_rowId].gameObject.SetActive(false);
        }
        else
        {
            CM_AdController.Instance.ShowFreeCarVideo(_rowId, CompletedAd);
        }
    }

    void CompletedRewardedVideoDiscount(bool _success)
    {
        if (_success)
        {
            if (VoodooTest.Instance == null)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:ShopDiscount:Complete");
            }
            
            // The counter bumped is the one for discountCarLevel when the callback runs;
            // rebuilding then hides that row's ad button, since the counter is no longer below 1.
            GameController.Instance.carDiscountCounter[discountCarLevel]++;
            SetupShop();
        }
    }

    void CompletedAd()
    {
        notificationIcon.SetActive(false);

        // Marks the close as ad-driven so HideShop skips StopTween on the notification disabler.
        watchedAd = true;
        HideShop(false);
    }

    public void ShowShop()
    {
        GameController.Instance.UIIsOpen = true;

        AudioController.Play("sfx_button");

        // Non-premium players get an interstitial on every opening after the first; the first
        // opening only records the flag.
        if(openedShop != 0 && !VoodooSauce.IsPremium())
        {
            CM_AdController.Instance.ShowShopInterstitial();
        }
        else
        {
            openedShop = 1;
            PlayerPrefs.SetInt("OpenedShop", 1);
            PlayerPrefs.Save();
        }

        bgAnim.DOPlayForwardAllById("Shop");
        currency.text = GameController.Instance.CurrCurrency.ValueString;
        SetupShop();
        gameObject.SetActive(true);
        // The handle is kept so HideShop can stop this exact coroutine.
        currencyUpdateRoutine = StartCoroutine(CurrencyUpdate());
    }


    public void HideShop(bool _withoutAd = false)
    {
        GameController.Instance.UIIsOpen = false;

        AudioController.Play("sfx_button");

        if (!watchedAd)
        {
            shopNotificationDisabler.StopTween();
        }
        // Reset on every close, so the next close stops the tween unless another ad completes
        // first.
        watchedAd = false;
        
        bgAnim.DOPlayBackwardsAllById("Shop");
        if (currencyUpdateRoutine != null)
        {
            StopCoroutine(currencyUpdateRoutine);
            currencyUpdateRoutine = null;
        }
    }

    /// <summary>
    /// Moves CurrencyToAdd into CurrCurrency in steps and refreshes the label. A positive amount
    /// moves a tenth of what remains each step, so 100 pending adds 10, then 9, then 8.1. A
    /// negative amount takes a fifth of the remaining debt each step, so -100 removes 20, then 16.
    /// </summary>
    IEnumerator CurrencyUpdate()
    {
        while (true)
        {
            if (GameController.Instance.CurrencyToAdd > (Value)0)
            {
                Value currency = GameController.Instance.CurrencyToAdd;

                while (currency >= (Value)0)
                {
                    yield return Timing.WaitForSeconds(Time.deltaTime);
                    GameController.Instance.CurrCurrency += GameController.Instance.CurrencyToAdd / (Value)10;
                    GameController.Instance.CurrencyToAdd -= GameController.Instance.CurrencyToAdd / (Value)10;
                    this.currency.text = GameController.Instance.CurrCurrency.ValueString;
                    currency -= GameController.Instance.CurrencyToAdd / (Value)10;
                }
            }
            else if (GameController.Instance.CurrencyToAdd < (Value)0)
            {
                Value currency = GameController.Instance.CurrencyToAdd;

                while (currency <= (Value)0)
                {
                    yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
                    GameController.Instance.CurrCurrency -= GameController.Instance.CurrencyToAdd * (Value)(-0.2f);
                    GameController.Instance.CurrencyToAdd += GameController.Instance.CurrencyToAdd * (Value)(-0.2f);
                    this.currency.text = GameController.Instance.CurrCurrency.ValueString;
                    currency += GameController.Instance.CurrencyToAdd * (Value)(-0.2f);
                }
            }
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }
}
