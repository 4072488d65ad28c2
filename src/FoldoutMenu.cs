/*
 * Shows or hides one menu object on request; the first instance to wake becomes the static
 * Instance.
 */
using UnityEngine;

public class FoldoutMenu : MonoBehaviour
{
    public static FoldoutMenu Instance;

    [SerializeField] GameObject menu;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ActivateFoldout()
    {
        menu.SetActive(true);
    }

    public void DeactivateFoldout()
    {
        menu.SetActive(false);
    }
}
