/*
 * Checks sharing, the cross-promotion banner, localization, error reporting and consent by running
 * scripted launches and reading the printed output, scene objects and stored values. Some tests
 * change process-wide inputs (the LANG and GAME_PLATFORM environment variables, or an image file
 * beside the test binaries) and restore them in finally blocks so later tests see them unchanged.
 * TestData.Play launches reach the consent panel, while NewReturningDevice followed by Continue
 * begins past it.
 */
using System;
using System.IO;
using DataStoredOnDevice;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShareCrossPromoLanguagesErrorsAndConsentTests
    {
        static AnimationController Anim => UnityEngine.Object.FindObjectOfType<AnimationController>();

        [Fact]
        public void Share_WritesAScreenshotAndSharesItWithTheLocalizedText()
        {
            string dir = TestData.NewReturningDevice();
            // The share prints its subject, localized text and file path, and the screenshot lands
            // in the device directory returned above.
            string output = TestData.Continue("wait 5", "click ShareManager.SaveAndShareImage", "wait 2");

            string screenshot = Path.Combine(dir, "screenshot.png");
            Assert.Contains("[share] subject \"Select an application\" text \"I made this melody by solving a mirror puzzle!\" files " + screenshot, output);
            Assert.True(File.Exists(screenshot));
        }

        [Fact]
        public void CrossPromo_DownloadedOnTheFirstLaunch_ShownOnTheNext_VisitOpensTheLink_ThenTheVIPOfferInsteadWhileTheBannerIsNotDue()
        {
            TestData.NewReturningDevice();
            TestData.Continue("wait 5");
            // The first launch caches the promoted package and its store link between >
            // separators, without showing the banner yet.
            Assert.Contains("<com.example.promoted>https://play.example/store/apps/details?id=com.example.promoted>1>", GameData.CrossPromo_CachedData);
            Assert.False(Anim.canvasCrossPromo.activeSelf);

            // The second launch logs the view, shows the banner and has loaded the downloaded
            // image as the sprite.
            string second = TestData.Continue("wait 5");
            Assert.Contains("[analytics] crosspromotion_view", second);
            Assert.True(Anim.canvasCrossPromo.activeSelf);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<RemoteImage>().imgCrossPromo.GetComponent<Image>().sprite);
            string visit = TestData.Then("click RemoteImage.VisitURL");
            Assert.Contains("open https://play.example/store/apps/details?id=com.example.promoted", visit);

            // With ProgressWorld1 at 40, the next launch shows canvasVIP instead of the banner.
            GameData.ProgressWorld1 = 40;
            TestData.Continue("wait 5");
            Assert.False(Anim.canvasCrossPromo.activeSelf);
            Assert.True(Anim.canvasVIP.activeSelf);

            // An image that fails to download is downloaded on a later launch.
            string dir = TestData.NewReturningDevice();
            string image = Path.Combine(AppContext.BaseDirectory, "crosspromo", "promoted.png");
            // Moving the source image aside makes its download fail. The finally block moves it
            // back even if the launch throws.
            File.Move(image, image + ".away");
            try
            {
                TestData.Continue("wait 5");
            }
            finally
            {
                File.Move(image + ".away", image);
            }
            // The failed download caches no .jpg. The next launch, with the image back, caches
            // one.
            Assert.Empty(Directory.GetFiles(dir, "*.jpg"));
            TestData.Continue("wait 5");
            Assert.NotEmpty(Directory.GetFiles(dir, "*.jpg"));
        }

        [Fact]
        public void Languages_ArabicIsRightToLeftWithItsFont_AnUnknownLanguageFallsBackToEnglish()
        {
            string lang = Environment.GetEnvironmentVariable("LANG");
            try
            {
                // LANG selects the language; ar_EG gives Arabic.
                Environment.SetEnvironmentVariable("LANG", "ar_EG.UTF-8");
                // The 3.2-second wait reaches the consent panel, and show prints each text field
                // as name: value.
                string arabic = TestData.Play("wait 3.2", "click GDPR_Harmony.onYesClick", "wait 0.1", "show");
                Assert.Contains("txtYesMainText: شكرًا لك! سترى إعلانات تناسب اهتماماتك.", arabic);
                Assert.True(GameData.IsRTL);
                // The Arabic text uses its own font, checked by name.
                Assert.Equal("0 Compset", GameObject.Find("txtYesMainText").GetComponent<Text>().font.name);

                // An unrecognised locale falls back to English, written left to right.
                Environment.SetEnvironmentVariable("LANG", "xx_YY.UTF-8");
                string unknown = TestData.Play("wait 3.2", "click GDPR_Harmony.onYesClick", "show");
                Assert.Contains("txtYesMainText: Thank you! You will see ads that match your interests.", unknown);
                Assert.False(GameData.IsRTL);
            }
            finally
            {
                // Restores the caller's LANG, including an unset one, so later tests keep their
                // language.
                Environment.SetEnvironmentVariable("LANG", lang);
            }
        }

        [Fact]
        public void Errors_AShownOneOpensTheMessageWithTheLocalizedGeneralError_OthersOnlyGoToAnalytics()
        {
            TestData.NewReturningDevice();
            // SubmitError takes an error string and whether to show it. With false, the error goes
            // only to analytics and no message box opens.
            string quiet = TestData.Continue("wait 4", "click ErrorController.SubmitError XX1:quiet false");
            Assert.Contains("[analytics] ga error Error XX1:quiet", quiet);
            Assert.False(Anim.canvasMessageBox.activeSelf);

            // With true, the box shows the localized general error plus the part before the colon,
            // so IAP7:timeout shows Error Code: IAP7.
            string shown = TestData.Then("click ErrorController.SubmitError IAP7:timeout true", "wait 1", "show");
            Assert.Contains("[analytics] ga error Error IAP7:timeout", shown);
            // Carriage returns are stripped so the \n comparison holds whatever line ending the
            // text uses.
            Assert.Contains("txtMessageBox: Oops! Something went wrong\nError Code: IAP7", shown.Replace("\r", ""));
        }

        [Fact]
        public void Consent_WaitsForTheAnswer_WhichIsStoredAndPassedToTheAdsSDK_AReturningPlayerGoesStraightToTheMap()
        {
            // Eight seconds without an answer still show the consent text, and the map (WorldName)
            // is not reached.
            string waiting = TestData.Play("wait 8", "show");
            Assert.Contains("txtConsent:", waiting);
            Assert.DoesNotContain("WorldName:", waiting);

            string answered = TestData.Then("click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick", "wait 2");
            // Answering yes initializes the ads SDK with consent True and stores result_gdpr and
            // first_time_open_new as 1.
            Assert.Contains("[ads] initialize types 131, consent True", answered);
            Assert.Equal(1, PlayerPrefs.GetInt("result_gdpr", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("first_time_open_new", 0));

            Assert.Contains("app key YOUR_APPODEAL_ANDROID_APP_KEY", answered);

            // The player's next launch is on an Apple device, whose app key the ads SDK gets.
            Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
            string returning;
            try
            {
                returning = TestData.Continue("wait 3.5", "show");
            }
            finally
            {
                // Cleared in finally so only this launch runs as an Apple device.
                Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
            }
            // The stored answer skips the consent panel and goes straight to the first world's
            // map.
            Assert.DoesNotContain("txtConsent:", returning);
            Assert.Contains("WorldName: Dawn", returning);
            Assert.Contains("[ads] initialize types 131, consent True, app key YOUR_APPODEAL_IOS_APP_KEY", returning);
        }
    }
}
