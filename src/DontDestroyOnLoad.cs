using UnityEngine;

/// <summary>
/// Keeps this GameObject across scene loads. DontDestroyOnLoad only takes effect on a root
/// GameObject.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

}
