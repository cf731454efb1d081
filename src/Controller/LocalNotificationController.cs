/*
 * Schedules three localized reminder notifications on each start, after clearing and cancelling
 * the ones left by the previous run. Awake loads a stored base ID from PlayerPrefs and cancels the
 * block of IDs reserved from it. Start moves the base on by four, saves it, and schedules
 * notifications at base+1 to base+3, so the next Awake cancels exactly this run's notifications.
 */
using System;
using UnityEngine;
using Localization;

namespace Controller
{
    public class LocalNotificationController : MonoBehaviour
    {
        public AnimationController animationController;
        public ShopUIController shopUIController;
        public ErrorController errorController;
        private LocalizationManager localizationManager;
        /// <summary>
        /// Base of a block of four notification IDs; it is saved under notiSendID so the next run
        /// can cancel this run's block.
        /// </summary>
        private int notiSendID;
        /// <summary>
        /// Milliseconds per hour, multiplied by the hour counts to get each delay; the int product
        /// stays in range only up to 596 hours.
        /// </summary>
        private const int HOUR_IN_MILISECONDS = 60 * 60 * 1000; //1 HOUR

        private void Awake()
        {
            LocalNotification.ClearNotifications();

            notiSendID = PlayerPrefs.GetInt("notiSendID", 0);
            // A stored base of 500 cancels IDs 500 to 503, which covers IDs 501 to 503 scheduled
            // by the previous Start after it saved 500.
            if (notiSendID != 0)
            {
                LocalNotification.CancelNotification(notiSendID);
                LocalNotification.CancelNotification(notiSendID + 1);
                LocalNotification.CancelNotification(notiSendID + 2);
                LocalNotification.CancelNotification(notiSendID + 3);
            }
            else
            {
                // With no stored base, Unity's integer Random.Range excludes its upper bound, so
                // the base starts between 1 and 99998.
                notiSendID = UnityEngine.Random.Range(1, 99999);
            }

            // Once the base passes 99999999 it wraps back to 1 and is saved.
            if (notiSendID > 99999999)
            {
               notiSendID = 1;
                PlayerPrefs.SetInt("notiSendID", notiSendID);
            }
        }

        private void Start()
        {
            try
            {
                localizationManager = GameObject.Find("LocalizationManager").GetComponent<LocalizationManager>();
                // Delays in hours for the three notifications, read from PlayerPrefs with defaults
                // of 24, 72 and 120.
                int type1NotifHour = PlayerPrefs.GetInt("RM_type1NotifHour", 24); //24
                int type2NotifHour = PlayerPrefs.GetInt("RM_type2NotifHour", 72); //72
                int type3NotifHour = PlayerPrefs.GetInt("RM_type3NotifHour", 120); //120

                // These reward timing keys are reset to empty or zero on every start.
                PlayerPrefs.SetString("localNotiRewardHintSetTime", "");
                PlayerPrefs.SetString("localNotiRewardSurprizeSetTime", "");
                PlayerPrefs.SetInt("localNotiDelayRewardTime1", 0);
                PlayerPrefs.SetInt("localNotiDelayRewardTime2", 0);

                // Moves past the block that Awake cancelled; the saved value is the base the next
                // Awake cancels from.
                notiSendID += 4;
                PlayerPrefs.SetInt("notiSendID", notiSendID);

                // Pool of four message numbers; each pick is removed, so the three notifications
                // get different messages and one number is left out.
                System.Collections.Generic.List<int> notificationList = new System.Collections.Generic.List<int>() { 1, 2, 3, 4 };
                System.Random rnd = new System.Random();
                int rndNum = 0;
                string notificationTitle = "";
                string notificationText = "";

                rndNum = rnd.Next(notificationList.Count);

                // On iPhone and macOS the title stays empty, and the localized title and text are
                // joined by a newline in the body.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    notificationTitle = "";
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString()) + "\n" + localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }
                else
                {
                    notificationTitle = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString());
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }

                // First notification, ID base+1, fires after type1NotifHour hours, for example 24
                // × 3,600,000 = 86,400,000 ms.
                LocalNotification.SendNotification(notiSendID + 1,   HOUR_IN_MILISECONDS * type1NotifHour, notificationTitle, notificationText, new Color32(0, 0, 0, 0), false, false, true, "notify_icon_big", null, "default");
                notificationList.RemoveAt(rndNum);

                // Three numbers remain, so the index is 0 to 2.
                rndNum = rnd.Next(notificationList.Count);

                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    notificationTitle = "";
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString()) + "\n" + localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }
                else
                {
                    notificationTitle = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString());
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }

                LocalNotification.SendNotification(notiSendID + 2, HOUR_IN_MILISECONDS * type2NotifHour, notificationTitle, notificationText, new Color32(0, 0, 0, 0), false, false, true, "notify_icon_big", null, "default");
                notificationList.RemoveAt(rndNum);

                rndNum = rnd.Next(notificationList.Count);

                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    notificationTitle = "";
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString()) + "\n" + localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }
                else
                {
                    notificationTitle = localizationManager.GetLocalizedValue("LOCAL_NOTI_TITLE_" + notificationList[rndNum].ToString());
                    notificationText = localizationManager.GetLocalizedValue("LOCAL_NOTI_TEXT_" + notificationList[rndNum].ToString());
                }

                LocalNotification.SendNotification(notiSendID + 3, HOUR_IN_MILISECONDS * type3NotifHour, notificationTitle, notificationText, new Color32(0, 0, 0, 0), false, false, true, "notify_icon_big", null, "default");
                notificationList.RemoveAt(rndNum);
            }
            catch (Exception exc)
            {
                // Any failure, such as no LocalizationManager object being found, is reported here
                // with the LN100 prefix, and notifications not yet sent are skipped.
                errorController.SubmitError("LN100:" + exc.Message, false);
            }
        }
    }
}
