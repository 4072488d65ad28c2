using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenHelper : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    public GameObject AndroidObject;
    public GameObject IOSObjectIPad;
    public GameObject IOSObjectIPhone;

    private string sceneToWaitFor = "Main";
    private float fadeTime = 0.6f;

    void Start()
    {
        SceneManager.sceneLoaded += SceneLoaded;
        DontDestroyOnLoad(this.gameObject);
        canvasGroup = GetComponent<CanvasGroup>();

        AndroidObject.SetActive(false);
        IOSObjectIPad.SetActive(false);
        IOSObjectIPhone.SetActive(false);
        #if UNITY_ANDROID
            AndroidObject.SetActive(true);
        #elif UNITY_IOS
            string deviceGeneration = SystemInfo.deviceModel;
            if(deviceGeneration == "iPad1,1" || deviceGeneration == "iPad2,1" || deviceGeneration == "iPad2,2" || deviceGeneration == "iPad2,5" || deviceGeneration == "iPad2,6" || deviceGeneration == "iPad2,3" || deviceGeneration == "iPod5,1")
            {
                IOSObjectIPhone.SetActive(true);
            }else 
            {
                IOSObjectIPad.SetActive(true);
            }
        #endif


    }

    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == sceneToWaitFor)
        {
            SceneManager.sceneLoaded -= SceneLoaded;

            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        float timer = 0;

        yield return new WaitForEndOfFrame();

        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            canvasGroup.alpha = 1 - (timer / fadeTime);

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }  
}
