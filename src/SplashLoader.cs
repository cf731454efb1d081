/*
 * Begins an async load of scene index 1 with activation held back. After three seconds it lets a
 * returning player's load activate. For a first-time player it instead opens the consent panel
 * once, after loading passes 0.8 progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.Networking;

public class SplashLoader : MonoBehaviour
{
    public AsyncOperation async = new AsyncOperation();
    float totalTimeToWait = 3f;
    float timeToWait;
    bool firstTimeLoad = true;
    bool asyncIsNull = true;
    public GameObject consentPanel;
    bool showConsentOneTime = false;
    void Awake()
    {
        GameAnalytics.Initialize();
    }
    void Start()
    {
        StartCoroutine(LoadScene(1));
        // Only a stored value of 1 marks a returning player; a missing key reads as 0.
        if (PlayerPrefs.GetInt("first_time_open_new",0) == 1)
            firstTimeLoad = false;
    }
    
    void Update()
    {
        timeToWait += Time.deltaTime;
        if (timeToWait > totalTimeToWait)
        {
            if (!firstTimeLoad)
            {
                async.allowSceneActivation = true;
            }
            else
            {
                // asyncIsNull keeps progress from being read before LoadScene replaces the
                // placeholder; Unity stops progress at 0.9 while activation is held, so 0.8 is
                // still reached.
                if(!asyncIsNull && !showConsentOneTime && async.progress > 0.8f)
                {
                    showConsentOneTime = true;
                    consentPanel.SetActive(true);
                }
            }
            
        }
    }
  
   
    IEnumerator LoadScene(int sceneNo)
    {
        yield return new WaitForSeconds(0f);
        async = SceneManager.LoadSceneAsync(sceneNo);
        async.allowSceneActivation = false;
        asyncIsNull = false;
        while (!async.isDone)
        {
            yield return null;
        }

    }

}
