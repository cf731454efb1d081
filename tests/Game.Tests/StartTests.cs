/*
 * A single end-to-end test drives the host with text commands, first on a fresh data folder
 * (splash, consent, map, level 1 won) and then through a second launch on the same folder. It
 * checks the printed output, the saved prefs and the live InGameController along the way.
 */
using Controller;
using DataStoredOnDevice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRun_SplashConsentMapAndLevel1Won_SecondRunSkipsTheConsentAndKeepsTheProgress()
        {
            string splash = TestData.Play("wait 1", "show");
            Assert.Contains("useHeadphone:", splash);

            string consent = TestData.Then("wait 2.2", "show");
            Assert.Contains("txtConsent:", consent);

            // Answering yes to the consent and closing it stores 1 under result_gdpr, and the
            // second launch relies on that answer being kept.
            string map = TestData.Then("click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick", "wait 3", "show");
            Assert.Contains("WorldName: Dawn", map);
            Assert.Equal(1, PlayerPrefs.GetInt("result_gdpr", 0));

            string level1 = TestData.Then("click DragManager.OnPointerUp", "wait 3", "board");
            // The board command prints the grid as text, and this row pattern is how level 1's
            // layout shows up in it.
            Assert.Contains("#|. .", level1);
            Assert.Equal(1, Object.FindObjectOfType<InGameController>().currentLevel.ID);

            // The correct cell (2,2) is at world (4, 4).
            string win = TestData.Then("tap 4 4", "wait 5");
            Assert.Contains("play Piano_", win);
            Assert.Contains("ga progression Complete world_1 level_1", win);
            // Winning level 1 moves the saved world 1 progress to 2 at once, before the player
            // taps past the praise.
            Assert.Equal(2, GameData.ProgressWorld1);
            TestData.Then("tap 0 0", "wait 3"); // a tap goes on past the praise
            Assert.Equal(2, Object.FindObjectOfType<InGameController>().currentLevel.ID);

            // Continue launches again without a new data folder, so the missing consent text shows
            // that the first answer was kept.
            string second = TestData.Continue("wait 3.5", "show");
            Assert.DoesNotContain("txtConsent:", second);
            Assert.Contains("WorldName: Dawn", second);
            TestData.Then("wait 1.5", "click DragManager.OnPointerUp", "wait 3");
            // Level 2 opens straight from the map after the restart, so the progress saved in the
            // first run survived.
            Assert.Equal(2, Object.FindObjectOfType<InGameController>().currentLevel.ID);
        }
    }
}
