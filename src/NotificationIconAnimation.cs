/*
 * Pulses the object's scale toward 1.1 and back every 0.25 seconds, looping forever.
 */
using DG.Tweening;
using UnityEngine;

public class NotificationIconAnimation : MonoBehaviour
{
    void Start()
    {
        transform.DOScale(1.1f, 0.25f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetAutoKill();
    }
}
