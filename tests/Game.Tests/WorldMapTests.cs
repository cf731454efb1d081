/*
 * Plays world 1's tutorials, the stuck-player hint help, interstitial and rate-panel counters, the
 * locked-world preview and progress across a restart. The tests drive the host through TestData
 * and read the live scene. Setup values go into GameData after a new data folder is made and
 * before Continue launches, so the launch reads them. Answer and Win solve levels from the board's
 * own data instead of fixed coordinates.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Controller;
using DataStoredOnDevice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldMapTests
    {
        /// <summary>
        /// Looked up on every use rather than cached, so each read follows the objects present
        /// after the latest command.
        /// </summary>
        static InGameController Game { get { return Object.FindObjectOfType<InGameController>(); } }
        static AnimationController Anim { get { return Object.FindObjectOfType<AnimationController>(); } }

        /// <summary>A first launch: the consent is answered, then the map.</summary>
        static readonly string[] ToTheMap = { "wait 3.2", "click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick", "wait 3" };

        /// <summary>Taps on the cells that answer the step in play, as the player sees them on the board.</summary>
        static string[] Answer()
        {
            // Turns each correct block's grid position into world coordinates as xLow + X *
            // interval. With xLow 0 and interval 2, cell (2,2) becomes "tap 4 4". InvariantCulture
            // keeps a dot as the decimal point on any machine.
            Controller.InGame.Board board = Game.board;
            return board.BlockList.Where(b => b.IsCorrectBlock)
                .Select(b => string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", board.xLow + b.X * board.interval, board.yLow + b.Y * board.interval))
                .ToArray();
        }

        /// <summary>Solves every step of the level in play and taps on to go on.</summary>
        static string Win()
        {
            string output = "";
            // One pass for each step left from currentStep up to StepsMirrorCount.Count, so 3
            // passes when currentStep is 1 and the count is 3. Answer is re-read on each pass
            // because each step has its own correct blocks.
            for (int step = Game.currentStep; step <= Game.currentLevel.StepsMirrorCount.Count; step++)
                output += TestData.Then(Answer().Append("wait 4").ToArray());
            // The win waits for a tap, and the long wait lets the next level, ads or map finish
            // appearing.
            return output + TestData.Then("tap 30 30", "wait 8");
        }

        /// <summary>A device whose world 1 is at this level, past the hint tutorial (more hints than at the start).</summary>
        static void DeviceAtWorld1Level(int level)
        {
            // A new folder comes first, so these values are written into the fresh device's data.
            TestData.NewDataDir();
            GameData.ProgressWorld1 = level;
            GameData.Hints = 5;
        }

        [Fact]
        public void World1Tutorials_Level1TextsAndTryAgain_TheWinWaitsForATap_Level2BlockCount_Level3HintTutorialOnce()
        {
            TestData.Play(ToTheMap);
            string intro = TestData.Then("click DragManager.OnPointerUp", "wait 1", "show");
            Assert.Contains("txtTutorial: This is a mirror.", intro);

            // The tap on 12 4 hits a wrong cell, and the assertion below checks that the wrong tap
            // leaves no cell selected.
            string wrong = TestData.Then("wait 5", "show", "tap 12 4", "wait 0.2", "show");
            Assert.Contains("txtTutorial: Tap the squares that reflect the blocks in the mirror.", wrong);
            Assert.Matches(new Regex("txtHintText: (Not quite. )?Try again!"), wrong);
            Assert.DoesNotContain(Game.board.BlockList, b => b.UserActionState);

            string won = TestData.Then("wait 3", "tap 4 4", "wait 4", "show");
            Assert.Contains("txtTutorial: Well done! A perfect reflection.<size=30>\n\n</size>Tap to continue", won.Replace("\r", ""));
            // The level is still 1 after the correct tap, which shows that the win waits for a
            // tap.
            Assert.Equal(1, Game.currentLevel.ID);

            string level2 = TestData.Then("tap 30 30", "wait 1", "show");
            Assert.Contains("txtTutorial: You can place only as many squares as shown.", level2);
            Assert.True(Anim.blockCountTutorial);
            // This tap only closes the block-count tutorial, so no block ends up selected.
            TestData.Then("tap 4 4", "wait 0.5");
            Assert.False(Anim.blockCountTutorial);
            Assert.DoesNotContain(Game.board.BlockList, b => b.UserActionState);

            TestData.Then("wait 1");
            string level3 = Win() + TestData.Then("show");
            Assert.Equal(3, Game.currentLevel.ID);
            Assert.Contains("hintTutText1: You have 3 hints. Use one when you are stuck!", level3);
            TestData.Then("wait 10", "tap 30 30", "wait 1");
            Assert.False(Anim.hintTutorialAnim);
            // The saved flag is what keeps the hint tutorial from showing again.
            Assert.Equal(1, PlayerPrefs.GetInt("HintTutorialShown", 0));
        }

        [Fact]
        public void StuckHelp_After12SecondsOr5Taps_TheHintButtonPulses_AndTheSpecialOffersVideoAdds3Hints()
        {
            DeviceAtWorld1Level(46);
            TestData.Continue(ToTheMap);
            // Nothing pulses at 11 s but something does by 13 s, which brackets the 12 s stuck
            // delay.
            TestData.Then("click DragManager.OnPointerUp", "wait 11");
            Assert.Equal(Vector3.one, Anim.HintButton.localScale);
            TestData.Then("wait 2");
            Assert.NotEqual(Vector3.one, Anim.HintButton.localScale);
            Assert.True(Anim.canvasHintSpecialOfferLarge.activeSelf);

            string video = TestData.Then("click InGameController.OnClick_ButtonShowHintSpecial", "wait 2", "show");
            Assert.Contains("[ads] rewarded video reward_specialhint", video);
            Assert.Contains("txtHintCount: 8", video);
            // The video adds 3 to the 5 hints set up by DeviceAtWorld1Level, giving 8.
            Assert.Equal(8, GameData.Hints);
            Assert.False(Anim.canvasHintSpecialOfferLarge.activeSelf);

            // The pulse ends by itself (7 s); then five taps on a wrong cell start it again.
            TestData.Then("wait 6");
            Assert.Equal(Vector3.one, Anim.HintButton.localScale);
            // Four wrong taps leave the button still, and the fifth makes it pulse.
            TestData.Then("tap -12 -12", "tap -12 -12", "tap -12 -12", "tap -12 -12", "wait 0.5");
            Assert.Equal(Vector3.one, Anim.HintButton.localScale);
            TestData.Then("tap -12 -12", "wait 0.5");
            Assert.NotEqual(Vector3.one, Anim.HintButton.localScale);
        }

        [Fact]
        public void Interstitial_AfterLevel20_IsShownAndTheCountersGoDown_ButNoneWithNoAds()
        {
            DeviceAtWorld1Level(20);
            TestData.Continue(ToTheMap);
            TestData.Then("click DragManager.OnPointerUp", "wait 2");
            string output = Win();
            Assert.Contains("[ads] interstitial interstitial_zen", output);
            // After one win past level 20 both counters hold these values, and the no-ads run
            // below still lowers the rate counter to 14.
            Assert.Equal(14, GameData.Rate_VIPVersion);
            Assert.Equal(9, GameData.NoAds_ReShown);

            DeviceAtWorld1Level(20);
            GameData.IsNoAds = true;
            TestData.Continue(ToTheMap);
            TestData.Then("click DragManager.OnPointerUp", "wait 2");
            output = Win();
            Assert.DoesNotContain("[ads] interstitial", output);
            Assert.Equal(14, GameData.Rate_VIPVersion);
        }

        [Fact]
        public void RatePanel_OpensOnTheMapWhenItsCounterRunsOut_AndItsFirstChoiceOpensTheStorePage()
        {
            DeviceAtWorld1Level(15);
            // With the counter at 1, a single win runs it out, so the panel opens instead of an
            // interstitial.
            GameData.Rate_VIPVersion = 1;
            TestData.Continue(ToTheMap);
            TestData.Then("click DragManager.OnPointerUp", "wait 2");
            string output = Win();
            Assert.DoesNotContain("[ads] interstitial", output);
            Assert.True(Anim.canvasRate.activeSelf);

            output = TestData.Then("click InGameController.SetRateRatio 1", "wait 2");
            // Choice 1 opens the store page built from the app's identifier.
            Assert.Contains("open market://details?id=" + Application.identifier, output);
            Assert.False(Anim.canvasRate.activeSelf);
        }

        [Fact]
        public void WorldPreview_OneTapAsksForOneVideo_PlaysTheLockedWorldWithoutSaving_AndReturnsAtItsFirstPLevel()
        {
            // The cloud load refreshes the map (as PlayStore does) before the player drags to world 2 and taps its preview.
            TestData.Play(ToTheMap);
            // The refresh, then a drag of -1300 scrolls the map to world 2, and no exception may
            // be printed while it does.
            string world2 = TestData.Then("click NewHomeController.RefreshWorldUIsView", "drag -1300", "wait 4");
            Assert.DoesNotContain("[exception]", world2);
            // World 2's ripples start at their full alpha, 0.2, whatever their delay.
            float brightest = 0f;
            // Sampling every 0.5 s for 60 s and keeping the highest alpha. The 0.15 lower bound
            // allows for a ripple fading a little between samples.
            for (int i = 0; i < 120; i++)
            {
                TestData.Then("wait 0.5");
                foreach (Graphics.ParticleSmilingPond ripple in Object.FindObjectsOfType<Graphics.ParticleSmilingPond>())
                    brightest = System.Math.Max(brightest, ripple.GetComponent<LineRenderer>().startColor.a);
            }
            Assert.InRange(brightest, 0.15f, 0.2f);
            string video = TestData.Then("press Preview", "wait 3");
            // One tap on Preview logs exactly one rewarded video request.
            Assert.Single(Regex.Matches(video, @"\[ads\] rewarded video"));
            Assert.Equal(2, Game.currentWorldID);

            string output = "";
            for (int level = 1; level <= 5; level++)
            {
                Assert.Equal(level, Game.currentLevel.ID);
                output += Win();
            }
            // No level_start event is logged while world 2 is played in preview.
            Assert.DoesNotContain("level_start", output);
            Assert.False(Game.enabled);
            WorldController map = Object.FindObjectOfType<WorldController>();
            Assert.Equal(WorldController.State.WorldIdle, map.state);
            Assert.Equal(2, map.currentWorld.ID);
            // Unlocked worlds and world 2 progress stay at 1, so nothing from the preview was
            // saved.
            Assert.Equal(1, GameData.UnlockedWorlds);
            Assert.Equal(1, GameData.ProgressWorld2);
        }

        [Fact]
        public void Progress_SurvivesARestart_TheMapOpensOnTheLastWorldAndGoesOnWithItsNextLevel()
        {
            TestData.NewDataDir();
            GameData.ProgressWorld1 = 51;
            GameData.UnlockedWorlds = 2;
            GameData.WorldProgress = 2;
            TestData.Continue(ToTheMap);
            TestData.Then("click DragManager.OnPointerUp", "wait 3");
            Win();
            // Quitting ends the session, and the next Continue restarts on the same saved data.
            TestData.Then("quit");

            string output = TestData.Continue("wait 5");
            Assert.Equal(2, Object.FindObjectOfType<WorldController>().currentWorld.ID);
            output += TestData.Then("click DragManager.OnPointerUp", "wait 3");
            // Level 2 of world 2 starts because winning world 1's level 51 moved the saved
            // progress on.
            Assert.Contains("level_start level_name=world_2level_2", output);
            Assert.Equal(2, Game.currentLevel.ID);
        }
    }
}
