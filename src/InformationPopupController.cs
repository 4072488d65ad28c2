/*
 * Shows a timed text notification. ShowNotification sets the text, activates the popup and
 * restarts a coroutine that deactivates it after showTime seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class InformationPopupController : MonoBehaviour
{
    public static InformationPopupController Instance;

    [SerializeField] GameObject popup;
    [SerializeField] TextMeshProUGUI notificationText;
    [SerializeField] float showTime = 2f;

    Coroutine hideRoutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Shows the text, and hides the popup again after showTime seconds.
    /// </summary>
    public void ShowNotification(string _text)
    {
        notificationText.text = _text;
        popup.SetActive(true);
        // Stopping the earlier timer gives a new notification its full showTime; otherwise the old
        // timer would hide it early.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
        }
        hideRoutine = StartCoroutine(HideAfterShowTime());
    }

    IEnumerator HideAfterShowTime()
    {
        yield return new WaitForSeconds(showTime);
        popup.SetActive(false);
    }
}
