/*
 * Plays fast mode end to end through TestData scripts of commands such as wait, click, press, tap,
 * show and board, then asserts on the printed output and on live objects found in the scene. A
 * round is reached in a set order. PressFastModeButton starts a fresh data folder and opens the
 * fast menu, and StartRound clicks start and waits out the count down. Only after that do Correct
 * and Tap read a loaded board. Tuning values in GameData are set before StartRound, so the round
 * started next runs with them.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AppodealAds.Unity.Api;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using Xunit;

namespace Game.Tests
{
    public class FastModeTests
    {
        /// <summary>
        /// Both controllers are searched for in the scene on every access, so nothing is cached
        /// between steps or tests.
        /// </summary>
        static FastModeController Fast { get { return Object.FindObjectOfType<FastModeController>(); } }
        static AnimationController Anim { get { return Object.FindObjectOfType<AnimationController>(); } }
        /// <summary>
        /// The round's remaining time as the game's own timer reports it, compared with tuning
        /// values in seconds such as 45 or the 20 s level-up bonus.
        /// </summary>
        static float TimeLeft { get { return Fast.timerController.GetGameTimerLeft(); } }

        /// <summary>A new device whose world 1 is at this level: the consent is answered, then the fast-mode button on the map.</summary>
        static string PressFastModeButton(int progressWorld1)
        {
            // A fresh data folder means no earlier test's progress, scores or consent carry over,
            // and the world 1 level is set before Continue runs the game.
            TestData.NewDataDir();
            GameData.ProgressWorld1 = progressWorld1;
            return TestData.Continue("wait 3.2", "click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick", "wait 3",
                "press FastModeButton", "wait 4", "show");
        }

        /// <summary>The start button, then the count down (3 s after the menu has gone).</summary>
        static string StartRound()
        {
            // 4.5 s covers the count down: ARound clicks the same button and sees 3, 2 and 1 one
            // second apart, then sees the score and level only after another 1.5 s.
            return TestData.Then("click FastModeController.OnBtnStartPlay_Clicked", "wait 4.5", "show");
        }

        static string Tap(Block b)
        {
            Board board = Fast.board;
            // Turns a cell's grid index into the world point that tap takes: with, say, xLow -12
            // and interval 8, cell X 2 is tapped at -12 + 2 * 8 = 4. InvariantCulture keeps a dot
            // as the decimal separator whatever the machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", board.xLow + b.X * board.interval, board.yLow + b.Y * board.interval);
        }

        /// <summary>Taps on the cells still to fill in the puzzle in play, at most n.</summary>
        static string[] Correct(int n = 99)
        {
            // Cells of the answer not yet placed, in board order; the result is empty while a
            // finished puzzle waits for the next one, which is why TapCorrectCells retries.
            return Fast.board.BlockList.Where(b => b.IsCorrectBlock && !b.UserActionState).Take(n).Select(Tap).ToArray();
        }

        /// <summary>Quick correct taps (0.1 s apart), across puzzles, until n are done; returns what was printed.</summary>
        static string TapCorrectCells(int n)
        {
            // Everything printed is concatenated so callers can search one string across all the
            // taps.
            string output = "";
            while (n > 0)
            {
                string[] taps = Correct(n);
                // With no cell to tap yet, it waits 0.1 s and looks again without counting, so n
                // only falls when a tap is really sent.
                if (taps.Length == 0)
                {
                    output += TestData.Then("wait 0.1");
                    continue;
                }
                foreach (string tap in taps)
                    output += TestData.Then(tap, "wait 0.1");
                // Correct(n) returns at most n taps, so n reaches exactly zero; for example, n = 3
                // on a puzzle with 2 cells left taps 2, waits for the next puzzle, then taps 1.
                n -= taps.Length;
            }
            return output;
        }

        [Fact]
        public void FastModeButton_StaysLockedBeforeWorld1IsFinished_ThenOpensTheFastMenuWithTheHighScore()
        {
            // At level 26 world 1 is not yet finished, so the button shows only the lock text and
            // progress ring and the fast controller stays disabled.
            string locked = PressFastModeButton(26);
            Assert.Contains("unlockDescText: Finish world 1 to unlock Fast Mode.", locked);
            Assert.False(Fast.enabled);
            Assert.InRange(Object.FindObjectOfType<FastModeButton>().buttonProgress.fillAmount, 0.49f, 0.52f); // the ring half full

            // Opened again on a fresh folder with world 1 at 51, the level the later tests also
            // use to reach an unlocked fast mode, plus a stored high score that the menu must
            // show.
            TestData.NewDataDir();
            GameData.ProgressWorld1 = 51;
            GameData.FastModeHighScore = 340;
            string menu = TestData.Continue("wait 3.2", "click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick", "wait 3",
                "press FastModeButton", "wait 4", "show", "board");
            Assert.Contains("TextHighScore: 340", menu);
            Assert.DoesNotContain("unlockDescText:", menu);
            Assert.True(Fast.enabled);
            Assert.True(Anim.CanvasFastMode.gameObject.activeInHierarchy);
            // The world map's controller is disabled while fast mode runs; the last test checks
            // that it is back and idle after leaving.
            Assert.False(Object.FindObjectOfType<WorldController>().enabled);
            Assert.Contains(". . . . . .", menu); // the blank 8 x 6 board behind the menu
        }

        [Fact]
        public void ARound_CountsDownWithTheTuning_CorrectCellsScore_AFinishedPuzzleLoadsTheNext_AWrongCellLocksForHalfASecond()
        {
            PressFastModeButton(51);
            // Tuning is set after the menu opens but before start, and the timer check below, 43
            // to 45 s, shows that the round took the 45.
            GameData.RM_fm_GameTimerValue = 45;
            GameData.RM_fm_EachBlockScore = 7f;
            string countDown = TestData.Then("click FastModeController.OnBtnStartPlay_Clicked", "wait 1", "show", "wait 1", "show", "wait 1", "show");
            Assert.Contains("CountDownText: 3", countDown);
            Assert.Contains("CountDownText: 2", countDown);
            Assert.Contains("CountDownText: 1", countDown);
            // The bank name already shows during the count down, so level 1's puzzles are chosen
            // before play starts.
            Assert.Contains("lvlBankName: Order_2_3_1Mirror", countDown); // level 1's bank

            string started = TestData.Then("wait 1.5", "show", "board");
            Assert.Contains("scoreText: 0", started);
            Assert.Contains("levelText: Level 1", started);
            // Allows up to 2 s of the 45 to have run by the time of this check.
            Assert.InRange(TimeLeft, 43f, 45f);
            Assert.Equal(0f, Fast.board.Transform.position.x); // the board has come in

            // One correct cell with the score per cell tuned to 7 must show 7, not the 10 per cell
            // of the untuned rounds below.
            string first = TestData.Then(Correct(1).Append("wait 0.5").Append("show").ToArray());
            Assert.Contains("play FastModeCorrectBlock", first);
            Assert.Contains("scoreText: 7", first);

            // The level ID plus the board text fingerprints the puzzle, so two puzzles that share
            // an ID still compare as different when their boards differ.
            string puzzle = Fast.board.level.ID + TestData.Then("board");
            string next = TestData.Then(Correct().Append("wait 0.5").Append("show").ToArray());
            Assert.Contains("PUZZLE IS FINISHED", next);
            Assert.Contains("lvlBankName: Order_2_3_1Mirror", next);
            Assert.NotEqual(puzzle, Fast.board.level.ID + TestData.Then("board"));
            // A new puzzle starts with no cell placed by the player.
            Assert.DoesNotContain(Fast.board.BlockList, b => b.UserActionState);

            // The cell is neither fixed nor in the answer, so tapping it can only be wrong.
            Block wrong = Fast.board.BlockList.First(b => !b.IsFixedBlock && !b.IsCorrectBlock);
            string wrongTap = TestData.Then(Tap(wrong), "show");
            Assert.Contains("play FastModeWrongBlock", wrongTap);
            Assert.True(wrong.UserActionState);
            // A second tap within the lock plays no wrong sound, and once the 0.5 s lock has
            // passed the wrong mark is cleared.
            Assert.DoesNotContain("play FastModeWrongBlock", TestData.Then(Tap(wrong)));
            TestData.Then("wait 0.5");
            Assert.False(wrong.UserActionState);
        }

        [Fact]
        public void QuickTapsRaiseCombo1And2WithTheirMusic_ItemsAndTheLevelUpAddTime_AWrongTapEndsTheCombo()
        {
            PressFastModeButton(51);
            GameData.RM_fm_NoPowerUpItemTimeProbability = 100; // an item on every fixed block
            GameData.RM_fm_NoPowerUpItemExtraTimeValue = 1f;
            GameData.RM_fm_LevelUpExtraTime = 20f;
            StartRound();
            TestData.Then("wait 30"); // the first puzzle's items run out
            // The first child of the combo object holds the particles whose emission rate shows
            // the combo step: 2 at combo 1, 5 at combo 2 and 0 once the combo is lost.
            ParticleSystem comboParticles = Fast.fastModeCombo.transform.GetChild(0).GetComponent<ParticleSystem>();

            string[] taps = new string[7];
            int items = 0;
            float beforeLevelUp = 0f;
            for (int i = 0; i < taps.Length; i++)
            {
                // Read before each tap, so after the loop it holds the time just before the last
                // tap, which the level-up check below compares against.
                beforeLevelUp = TimeLeft;
                taps[i] = TapCorrectCells(1);
                // Keeps the largest count of ItemTime sprites seen after any tap, since the count
                // changes as items are taken and puzzles change.
                items = System.Math.Max(items, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.gameObject.name.StartsWith("ItemTime")));
                // The fourth quick tap is the one that reaches combo 1.
                if (i == 3)
                    Assert.Equal(2f, comboParticles.emission.rateOverTime.constantMax);
            }
            // Combo 1 music starts on the fourth tap and combo 2 on the seventh, and neither
            // starts earlier.
            Assert.DoesNotContain(taps.Take(3), t => t.Contains("Combo1Music"));
            Assert.Contains("play Combo1Music", taps[3]);
            Assert.DoesNotContain(taps.Take(6), t => t.Contains("Combo2Music"));
            Assert.Contains("play Combo2Music", taps[6]);
            Assert.Equal(5f, comboParticles.emission.rateOverTime.constantMax);
            Assert.Contains(Fast.board.fastModeBubbles, b => b != null && b.name.StartsWith("FastCorrectCombo2"));

            // Items must have appeared, and at least one must have been taken, heard as AddedTime,
            // during the first six taps.
            Assert.True(items > 0);
            Assert.Contains(taps.Take(6), t => t.Contains("play AddedTime")); // an item taken before the level up

            string levelUp = TestData.Then("wait 1", "show");
            Assert.Contains("levelText: Level 2", levelUp);
            // The 20 s bonus, less the time spent on the tap and the 1 s wait, must still add more
            // than 15 s; the message prints both times if it fails.
            Assert.True(TimeLeft > beforeLevelUp + 15f, "time left " + TimeLeft + " was " + beforeLevelUp);

            Block wrong = Fast.board.BlockList.First(b => !b.IsFixedBlock && !b.IsCorrectBlock);
            TestData.Then(Tap(wrong), "wait 0.1");
            // A wrong tap ends the combo: the particle rate drops to 0, and the next correct tap
            // gives the plain bubble again.
            Assert.Equal(0f, comboParticles.emission.rateOverTime.constantMax);
            TapCorrectCells(1);
            Assert.StartsWith("FastCorrectCombo1", Fast.board.fastModeBubbles.Last(b => b != null).name); // the plain effect again

            // Music turned off in the paused game stays off, combo layers too, when the game goes on.
            TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 1", "click MenuUIGlobalController.SoundOnOffToggle", "wait 0.5",
                "click MenuUIGlobalController.OnToggleMenuClicked", "wait 1");
            Assert.All(Object.FindObjectOfType<BGMusicController>().GetComponents<AudioSource>(), music => Assert.True(music.mute));
        }

        [Fact]
        public void TheTimerEndsTheRound_VignetteThenReviveOfferOnce_ItsCountdownOrNoEndsTheRound_ReviveAddsTime_TheHighScoreIsSavedAndRanked()
        {
            PressFastModeButton(51);
            GameData.RM_fm_NoPowerUpItemTimeProbability = 0; // no time items
            StartRound();
            // Two cells at the untuned score give the 20 checked after the round.
            TapCorrectCells(2);
            // Long enough for the timer to run out but not for the revive offer, which is showing
            // 3 s later, so the game-over effect with its vignette is caught.
            TestData.Then("wait 59");
            Assert.Equal(FastMode.FastMode_InGame_State.GameOverEffect, Fast.FastMode_InGame_State);
            Assert.True(Camera.main.GetComponent<LensAberrations>().vignette.enabled);
            TestData.Then("wait 3");
            Assert.True(Anim.CanvasRevive.gameObject.activeSelf);
            Assert.False(Fast.boardParent.gameObject.activeSelf);

            // 11 s runs out the unanswered revive offer, and 3.5 s more reaches the results, where
            // the score is reported, posted and saved as the new high score.
            string ended = TestData.Then("wait 11", "show", "wait 3.5", "show");
            Assert.Contains("[games] score 20 on ", ended);
            Assert.Matches(@"\[analytics\] post_score FM_Score=20 FM_Level=\d+ RoundTime=[\d.]+", ended);
            Assert.Contains("TextHighScore: 20", ended);
            Assert.Contains("txtDailyRank: 1", ended);
            Assert.Equal(20, GameData.FastModeHighScore);
            Assert.False(Anim.CanvasRevive.gameObject.activeSelf);

            // Fixes the random draw so the next start shows no power-up offer; seed 1 in the last
            // test gives the opposite.
            Random.InitState(2); // no power-up offer this time
            StartRound();
            TapCorrectCells(3);
            // 62 s, the earlier 59 + 3, reaches the revive offer again, since it is offered once
            // in each round.
            TestData.Then("wait 62");
            Assert.True(Anim.CanvasRevive.gameObject.activeSelf);
            string revived = TestData.Then("click FastModeController.ReviveYes", "wait 4");
            Assert.Contains("[ads] rewarded video reward_revive", revived);
            Assert.Equal(FastMode.FastMode_InGame_State.GameRunning, Fast.FastMode_InGame_State);
            // The revive puts the round back into play with 12 to 15 s left.
            Assert.InRange(TimeLeft, 12f, 15f);

            // 18 s outlasts the revived time, and with the revive used no offer returns, so the
            // round ends straight away on three cells' score of 30.
            string second = TestData.Then("wait 18", "show");
            Assert.False(Anim.CanvasRevive.gameObject.activeSelf);
            Assert.Contains("[games] score 30 on ", second);
            Assert.Contains("TextHighScore: 30", second);
            Assert.Equal(30, GameData.FastModeHighScore);
        }

        [Fact]
        public void RoundResults_TwoRoundsWithNoAdShownAreEachCountedOnce_AScoreOverEveryLevelUpIsTheLastLevel()
        {
            Appodeal.NoFill = true; // no interstitial after a round, and no revive
            // The finally block resets the static NoFill flag, which would otherwise leave every
            // later test without ads.
            try
            {
                PressFastModeButton(51);
                StartRound();
                // With no revive, the first round ends on its own within 64 s.
                TestData.Then("wait 64");
                Random.InitState(2); // no power-up offer
                GameData.RM_fm_LevelUpAlpha = 0.0001f; // level 30 at 9 points: one cell passes them all
                StartRound();
                TapCorrectCells(1);
                string output = TestData.Then("wait 70", "pause");

                Assert.Contains("[analytics] post_score FM_Score=10 FM_Level=30 ", output);
                // Group 1 is the total play time and group 2 the fast-mode time. The fast time
                // must be at least 110 s, about two full rounds, and no more than the total, which
                // a round counted twice would exceed.
                Match time = Regex.Match(output, @"session_play_time TotalPlayTime=([\d.]+) ZenModePlayTime=[\d.]+ FastModePlayTime=([\d.]+)");
                Assert.InRange(double.Parse(time.Groups[2].Value, CultureInfo.InvariantCulture), 110.0, double.Parse(time.Groups[1].Value, CultureInfo.InvariantCulture));
            }
            finally
            {
                Appodeal.NoFill = false;
            }
        }

        [Fact]
        public void FromTheSecondRoundAVideoOffersThePowerUp_TheMenuPausesAndResumes_BackGoesHome_TheBackKeyLeavesTheStartScreen()
        {
            PressFastModeButton(51);
            StartRound();
            // The first round never offers the power-up.
            Assert.False(Anim.canvasPowerUpSpecialOffer.activeSelf);
            // The round ends, the revive is declined, and 3 s pass before the second start.
            TestData.Then("wait 64", "click FastModeController.ReviveNo", "wait 3");

            Random.InitState(1); // the 1 in 3 draw that offers it
            TestData.Then("click FastModeController.OnBtnStartPlay_Clicked", "wait 1");
            Assert.True(Anim.canvasPowerUpSpecialOffer.activeSelf);
            // Watching the video starts the count down with the power-up, and the offer canvas is
            // gone once the count down finishes.
            string powerUp = TestData.Then("click FastModeController.OnBtnWatchAdPowerupSpecialOffer", "wait 1.5", "show");
            Assert.Contains("[ads] rewarded video reward_powerup", powerUp);
            Assert.Contains("[analytics] FM_PlayWithPowerUp", powerUp);
            Assert.Contains("CountDownText: 3", powerUp);
            TestData.Then("wait 3.5");
            Assert.False(Anim.canvasPowerUpSpecialOffer.activeSelf);

            TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 1");
            Assert.Equal(FastMode.FastMode_InGame_State.Pause, Fast.FastMode_InGame_State);
            // With the menu open the timer stands still through the 3 s wait; after closing it the
            // timer runs again, losing more than 1 s of the 2 s wait.
            float paused = TimeLeft;
            TestData.Then("wait 3");
            Assert.Equal(paused, TimeLeft);
            TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 2");
            Assert.Equal(FastMode.FastMode_InGame_State.GameRunning, Fast.FastMode_InGame_State);
            Assert.True(TimeLeft < paused - 1f);

            // Opening the menu and then pressing Back leaves fast mode for the world map, with the
            // fast controller disabled and the map idle.
            string home = TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 1", "click MenuUIGlobalController.OnBtnBack_Clicked", "wait 4", "show");
            Assert.Contains("WorldName: ", home);
            Assert.DoesNotContain("scoreText:", home);
            Assert.False(Fast.enabled);
            Assert.Equal(WorldController.State.WorldIdle, Object.FindObjectOfType<WorldController>().state);

            TestData.Then("press FastModeButton", "wait 4");
            Assert.True(Anim.CanvasFastMode.gameObject.activeInHierarchy);
            // The Escape key on the fast start screen returns to the map the same way as Back.
            string back = TestData.Then("key Escape", "wait 4", "show");
            Assert.Contains("WorldName: ", back);
            Assert.DoesNotContain("TextHighScore:", back);
            Assert.False(Fast.enabled);
            Assert.Equal(WorldController.State.WorldIdle, Object.FindObjectOfType<WorldController>().state);
        }
    }
}
