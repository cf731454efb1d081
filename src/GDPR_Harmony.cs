/*
 * Runs a consent screen that comes before the next scene. Yes or No stores the choice and a
 * first-open flag in PlayerPrefs, then swaps the main panel for the matching follow-up panel, and
 * the policy and terms buttons open their web pages. Close shows a loading panel whose image
 * pulses every frame and, after one second, lets the scene already loading through SplashLoader
 * activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GDPR_Harmony : MonoBehaviour
{
    public GameObject loadingPanel;
    public Image loadingImage;
    bool isLoading = false;

    string ppURL = "https://www.studio.example/privacy-policy/";
    string tosURL = "https://www.studio.example/tos/";

    public Text txtYesMainText;

    public Localization.LocalizationManager localizationManager;

    public SplashLoader loader;

    public Image mainPanel;
    public Image yesPanel;
    public Image noPanel;

    void Start()
    {
        txtYesMainText.text = localizationManager.GetLocalizedValue("GPRD_yes_text2_android");
    }

    public void onYesClick()
    {
        PlayerPrefs.SetInt("result_gdpr",1);
        PlayerPrefs.SetInt("first_time_open_new", 1);
        mainPanel.gameObject.SetActive(false);
        yesPanel.gameObject.SetActive(true);
    }

    public void onNoClick()
    {
        PlayerPrefs.SetInt("result_gdpr",0);
        PlayerPrefs.SetInt("first_time_open_new", 1);
        mainPanel.gameObject.SetActive(false);
        noPanel.gameObject.SetActive(true);
    }

    public void OnPPClick()
    {
        Application.OpenURL(ppURL);
    }
    public void OnTOSClick()
    {
        Application.OpenURL(tosURL);
    }

    public void onCloseClick()
    {
        StartCoroutine(GoToNextScene());
        ShowLoading();
    }
    void ShowLoading()
    {
        loadingPanel.SetActive(true);
        isLoading = true;
    }

    IEnumerator GoToNextScene()
    {
        yield return new WaitForSeconds(1f);

        loader.async.allowSceneActivation = true;

    }

    void Update()
    {
        if(isLoading)
        {
            // While fillClockwise is set, the fill drains 0.02 per frame, about 50 frames from
            // full to empty; then the flag flips and it refills, so the pulse speed is tied to the
            // frame rate.
            if(loadingImage.fillClockwise)
            {
                loadingImage.fillAmount -= 0.02f;

                if(loadingImage.fillAmount <= 0)
                {
                    loadingImage.fillClockwise = false;
                }
            }
            else
            {
                loadingImage.fillAmount += 0.02f;

                if(loadingImage.fillAmount >= 1)
                {
                    loadingImage.fillClockwise = true;
                }
            }
        }
    }
}
