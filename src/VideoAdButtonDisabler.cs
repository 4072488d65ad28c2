using DG.Tweening;
using UnityEngine;

public class VideoAdButtonDisabler : MonoBehaviour
{
    /// <summary>
    /// Stops the notification pulse and puts the scale back to one.
    /// </summary>
    public void StopTween()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
    }
}
