/*
 * Reports errors to GameAnalytics as error events and can also show them to the player.
 * SubmitError sends the event first, then, if a message box was requested, shows a general error
 * message through AnimationController. That message is localized when Start has found a
 * LocalizationManager, and falls back to English otherwise. Without an AnimationController,
 * messages are appended to the error panel's text until ClearText empties it.
 */
using GameAnalyticsSDK;
using DataStoredOnDevice;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Controller
{
    public class ErrorController : MonoBehaviour
    {
        private LocalizationManager localizationManager;
        public Text txtErrorMessage;
        public GameObject pnlError;
        public AnimationController AnimationController;
        public SFXController SFXController;
        private bool isDebugMode;

        private void Start()
        {
            // If the found object has no LocalizationManager component, this field stays null and
            // SubmitError uses the English text.
            localizationManager = GameObject.Find("LocalizationManager").GetComponent<LocalizationManager>();
        }

        public void OnBtnClosePnlError()
        {
            SFXController.PlaySFX(SFX.ButtonSoft, 1);
            pnlError.SetActive(false);
        }

        public void SubmitError(string errorMessage, bool isMessageboxShow = false)
        {
            if (isDebugMode)
            {
                AnimationController.ShowMessagePanel(errorMessage, true);
                return;
            }

            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, errorMessage);

            // Without the flag, the error only reaches analytics and the player sees nothing.
            if (!isMessageboxShow)
                return;

            if (AnimationController)
            {
                if (localizationManager)
                {
                    // Only the text before the first colon is shown as the code, so "404: not
                    // found" gives "Error Code: 404".
                    if (errorMessage.Contains(":"))
                    {
                        AnimationController.ShowMessagePanel(
                            localizationManager.GetLocalizedValue("GENERAL_ERROR") + (GameData.IsRTL ? 
                             "\nError Code " : "\nError Code: ") + errorMessage.Split(':')[0]
                            , true);
                    }
                    else
                        AnimationController.ShowMessagePanel(localizationManager.GetLocalizedValue("GENERAL_ERROR"), true);
                }
                else
                {
                    if (errorMessage.Contains(":"))
                        AnimationController.ShowMessagePanel(
                            "Oops! Something went wrong" + "\nError Code: " + errorMessage.Split(':')[0]
                            , true);
                    else
                        AnimationController.ShowMessagePanel("Oops! Something went wrong", true);
                }

            }
            else
            {
                pnlError.SetActive(true);
                // Each call adds a new line, so earlier messages stay in the panel.
                txtErrorMessage.text += "\n" + errorMessage;
            }
        }

        public void ClearText()
        {
            txtErrorMessage.text = "";
        }
    }
}
