/*
 * Restarts every child DOTweenAnimation each time the object is enabled and resets the first
 * child's local position when it is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class RewardText : MonoBehaviour
{
    void OnEnable()
    {
        DOTweenAnimation[] tweens = GetComponentsInChildren<DOTweenAnimation>();

        foreach (DOTweenAnimation t in tweens)
        {
            t.DORestart();
        }
    }

    void OnDisable()
    {
        transform.GetChild(0).localPosition = new Vector3(-0.132f, 0f, 0f);
    }
}
