/*
 * Shares a screenshot and a localized message through the device share sheet, and records a
 * one-time analytics event. Android and other non-Apple players run a coroutine that captures the
 * screen, shows a loading overlay, shares the image and hides the overlay.
 */
using System;
using System.Collections;
using Controller;
using UnityEngine;

namespace Common
{
	public class ShareManager : MonoBehaviour
	{
		private string ScreenshotName = "screenshot.png";
		private Localization.LocalizationManager localizationManager;
		private string bodyText = "";
		public AnimationController AnimationController;
		public SFXController SFXController;

		private void Start()
		{
			// Requires a scene object named LocalizationManager. The text is read once here, so it
			// does not follow a later language change.
			localizationManager = GameObject.Find("LocalizationManager").GetComponent<Localization.LocalizationManager>();
			bodyText = localizationManager.GetLocalizedValue("KEY_SHARE_BODY");
		}

		public void SaveAndShareImage()
		{
			SFXController.PlaySFX(SFX.ButtonSoft, 1);
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				ShareiOs();
			}
			else
			{
				ShareAndroid();
			}
			
			// GetInt returns 0 for a missing key, so the event is sent on the first share only.
			if (PlayerPrefs.GetInt("firebase_analytics_share_socialnetwork") == 0)
			{
				FirebaseAnalyticsController.SendEvent_Custom("share_socialnetwork");
				PlayerPrefs.SetInt("firebase_analytics_share_socialnetwork", 1);
			}
		}

		private static int getSDKInt()
		{
			using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
			{
				return version.GetStatic<int>("SDK_INT");
			}
		}

		void ShareiOs()
		{
		}
		
		void ShareAndroid()
		{
			// Ignores taps while a capture is still running.
			if(!isProcessing)
				StartCoroutine(ShareScreenshot());
		}

		private bool isProcessing;
		IEnumerator ShareScreenshot()
		{
			isProcessing = true;
			yield return new WaitForEndOfFrame();
			var screenShotPath = Application.persistentDataPath +  "/" + ScreenshotName;
			ScreenCapture.CaptureScreenshot(ScreenshotName);
			AnimationController.ShowLoading();
			// The capture is written to disk later, so this wait gives the file time to appear
			// before it is shared.
			yield return new WaitForSeconds(1);

			if(!UnityEngine.Application.isEditor)
			{
				try {
					new NativeShare().AddFile(screenShotPath)
					.SetSubject("Select an application").SetText(bodyText)
					.Share();
				} catch(Exception e)
				{
					GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "ShareManager: " + e.Message);
					isProcessing = false;
					AnimationController.HideLoading();
				}
			}
		
			isProcessing = false;
			AnimationController.HideLoading();
		}
	}
}
