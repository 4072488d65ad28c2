/*
 * Hides the upgrade popup and clears the game's UI-open flag; the first instance to wake becomes
 * Instance.
 */
using UnityEngine;

public class UpgradeCarPopup : MonoBehaviour
{
    public static UpgradeCarPopup Instance;

    [SerializeField] GameObject popup;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void HideUpgradeCar()
    {
        popup.SetActive(false);
        GameController.Instance.UIIsOpen = false;
    }
}
