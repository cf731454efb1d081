/*
 * Drives a promotion panel: Start decides, from stored timestamps and player state, whether a
 * cross-promotion or a VIP offer may appear this session. Update shows it once the world
 * controller is enabled and the purchaser has initialized, taking the sprite and link from
 * CrossPromoManager.GetRandomCrossPromo, and VisitURL opens that link.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RemoteImage : MonoBehaviour
{
    public enum ImageType 
    {
        Large, Small, Icon
    };

    public enum ContentType 
    {
        CrossPromo
    };

    public Controller.WorldController worldController;
    public IAP.Purchaser purchaser;
    public AnimationController animationController;

    public GameObject imgCrossPromo;
    
    /// <summary>
    /// Set in Start when no-ads is not owned and enough hours have passed; cleared by Update once
    /// it has acted.
    /// </summary>
    private bool allowShowCrossPromo;
    private bool isSpriteNullOnUpdate;

    public ImageType imageType;
    public ContentType contentType;

    private string url;
    private Image image;

    /// <summary>
    /// Set in Start only when the cross-promotion is not allowed, so Start schedules at most one of
    /// the two panels.
    /// </summary>
    private bool allowShown_VIP_Promote_In_Last24H;

    void Start()
    {
        allowShowCrossPromo = false;
        
        if (!DataStoredOnDevice.GameData.IsNoAds)
        {
            if (PlayerPrefs.GetString("CrssPrmLstTmeShwDT", "") == "")
            {
                allowShowCrossPromo = true;
            }
            else
            {
                int val = 0;

                try
                {
                    // Gives whole hours since the last show; Convert.ToInt32 rounds, so with a
                    // frequency of 12, 12.4 hours gives 12 and waits, while 13.6 gives 14 and
                    // allows.
                    val = System.Convert.ToInt32(DateTime.Now.Subtract(Convert.ToDateTime(PlayerPrefs.GetString("CrssPrmLstTmeShwDT", ""))).TotalHours);
                }
                catch (Exception)
                {
                    // An unreadable timestamp counts as just past the limit, so the promotion is
                    // allowed.
                    val = DataStoredOnDevice.GameData.RemoteConfig_CrossPromo_Freq + 1;
                }

                if (val > DataStoredOnDevice.GameData.RemoteConfig_CrossPromo_Freq)
                {
                    allowShowCrossPromo = true;
                }
            }

            // The Image is fetched only in this branch, which is also the only case where
            // AttemptUpdateButton can be started.
            image = imgCrossPromo.GetComponent<Image>();
        }


        if (Common.Progress.GetProgressInWorld(1) > 36 && !allowShowCrossPromo && !DataStoredOnDevice.GameData.IsVIP)
        {
            if(PlayerPrefs.GetString("CrssPrmLstTmeShwDTVIPPROMO", "") == "")
            {
                allowShown_VIP_Promote_In_Last24H = true;
            }
            else
            {
                int val = 0;

                try
                {
                    val = System.Convert.ToInt32(DateTime.Now.Subtract(Convert.ToDateTime(PlayerPrefs.GetString("CrssPrmLstTmeShwDTVIPPROMO", ""))).TotalHours);
                }
                catch (Exception)
                {
                    val = 25;
                }

                if (val > 24)
                {
                    allowShown_VIP_Promote_In_Last24H = true;
                }
            }
        }
    }

    void Update()
    {
        if (allowShown_VIP_Promote_In_Last24H)
        {
            if (worldController.enabled && purchaser.IsInitialized())
            {
                allowShown_VIP_Promote_In_Last24H = false;
                PlayerPrefs.SetString("CrssPrmLstTmeShwDTVIPPROMO", System.DateTime.Now.ToString());
                animationController.ShowVIPPanel();
            }
        }

        if (!allowShowCrossPromo) return;

        if (allowShowCrossPromo)
        {
            if (worldController.enabled && purchaser.IsInitialized())
            {
                // The cross-promotion is skipped on the run that first sets "isFirstTimeGame", so
                // it can only appear from the next eligible run on.
                if (PlayerPrefs.HasKey("isFirstTimeGame") && !(DataStoredOnDevice.GameData.IsNoAds))
                    StartCoroutine(AttemptUpdateButton());

                PlayerPrefs.SetInt("isFirstTimeGame", 1);
                allowShowCrossPromo = false;
            }
        }

    }

    IEnumerator AttemptUpdateButton()
    {
        // Only fills an empty button; with a sprite already set nothing is shown.
        if (image.sprite == null)
        {
            if (contentType == ContentType.CrossPromo)
                UpdateButton(CrossPromoManager.GetRandomCrossPromo());
            yield return new WaitForSeconds(2.0f);
        }
    }

    private void UpdateButton(RemoteImages remoteData)
    {
        if (remoteData == null) return;

        image.sprite = remoteData.GetSprite(imageType);
        // The show time is recorded only when an entry was found, so an empty cache does not start
        // the waiting period.
        PlayerPrefs.SetString("CrssPrmLstTmeShwDT", System.DateTime.Now.ToString());

        url = remoteData.url;
        allowShowCrossPromo = true;
        animationController.ShowCrossPromotion();
    }

    public void VisitURL()
    {
        // The analytics event is sent only for the first click recorded on this device.
        if (PlayerPrefs.GetInt("firebase_analytics_crosspromotion_click", 0) == 0)
        {
            FirebaseAnalyticsController.SendEvent_Custom("crosspromotion_click");
            PlayerPrefs.SetInt("firebase_analytics_crosspromotion_click", 1);
        }

        Application.OpenURL(url);
        animationController.HidewCrossPromotion();
    }
}
