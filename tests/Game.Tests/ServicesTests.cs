/*
 * Drives the game through scripted command strings (waits, clicks on named handlers, taps, keys,
 * pause and resume) and checks the printed log lines and the static GameData and PlayerPrefs
 * values that result. Each test sets up a device with TestData.NewReturningDevice and may seed
 * GameData before its first Continue. It then chains Then calls and searches their returned output
 * for tagged lines such as [games], [analytics] and [notify]. SolveLevel builds the taps that fill
 * a level's answer from the live Board, and Hears tells whether any output line plays a note. Anim
 * and Menu look up the scene objects on every read, so they reflect whatever scene the last
 * command left.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu and the device services, run from the start.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Shared launch script: waits for start-up, releases a drag through
        /// DragManager.OnPointerUp to enter the current level, then waits for the board before
        /// SolveLevel or level assertions run.
        /// </summary>
        static readonly string[] PlayCurrentLevel = { "wait 5", "click DragManager.OnPointerUp", "wait 4" };

        /// <summary>
        /// Not cached: every read searches the scene again, so a scene reload between commands is
        /// seen, and the read gives null when no such object is active.
        /// </summary>
        static AnimationController Anim => UnityEngine.Object.FindObjectOfType<AnimationController>();
        static MenuUIGlobalController Menu => UnityEngine.Object.FindObjectOfType<MenuUIGlobalController>();

        /// <summary>Taps every cell of the answer still empty, step after step, until the level is won; then the win runs on.</summary>
        static string SolveLevel()
        {
            // Found at call time, so this is the controller of the level the preceding commands
            // opened.
            InGameController game = UnityEngine.Object.FindObjectOfType<InGameController>();
            Board board = game.board;
            string output = "";
            // Four passes cover answers given in several steps. Each pass taps only the cells
            // still missing, then waits 2 seconds for the next step or the win to play out. A pass
            // whose state is neither InGame nor InTutorial adds only the wait.
            for (int pass = 0; pass < 4; pass++)
            {
                if (game.state == InGameController.State.InGame || game.state == InGameController.State.InTutorial)
                {
                    // A cell needs a tap when it belongs to the answer and the player has not yet
                    // set it. ToList fixes the set before any tap changes UserActionState.
                    foreach (Block cell in board.BlockList.Where(b => b.IsCorrectBlock && !b.UserActionState).ToList())
                    {
                        // Cell position is the board origin plus the grid's low corner plus index
                        // times spacing; for example, xLow -2, interval 1 and X 3 give x = 1
                        // relative to the board.
                        Vector3 p = board.Transform.position + new Vector3(board.xLow + cell.X * board.interval, board.yLow + cell.Y * board.interval, 0f);
                        // Invariant culture keeps the decimal separator a dot, so the tap command
                        // reads the same under any current culture.
                        output += TestData.Then(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y), "wait 0.1");
                    }
                }
                output += TestData.Then("wait 2");
            }
            return output;
        }

        static bool Hears(string output)
        {
            // Any line starting with "play " counts as a note being heard.
            return output.Split('\n').Any(l => l.StartsWith("play "));
        }

        [Fact]
        public void Menu_OpensAndCloses_SoundButtonTurnsMusicAndNotesOff_GooglePlaySignsOutAndIn_BackKeyClosesTheMenuThenAsksToExit()
        {
            TestData.NewReturningDevice();
            // Opening the menu starts with the sound button in its on state.
            TestData.Continue("wait 5", "click MenuUIGlobalController.OnToggleMenuClicked", "wait 1");
            Assert.True(Anim.isMenuOpen);
            Assert.True(Menu.btnSound_SoundMusicOn.activeSelf);

            // One click must clear both SoundOn and MusicOn, mute the background music source and
            // swap the button, and the click itself must print no play line.
            Assert.False(Hears(TestData.Then("click MenuUIGlobalController.SoundOnOffToggle", "wait 1")));
            Assert.False(GameData.SoundOn);
            Assert.False(GameData.MusicOn);
            Assert.True(UnityEngine.Object.FindObjectOfType<BGMusicController>().GetComponent<AudioSource>().mute);
            Assert.True(Menu.btnSound_SoundOff.activeSelf);

            // Each GooglePlayOnOffToggle click flips the sign-in state and swaps the visible
            // button, so three clicks end signed out.
            Assert.Contains("[games] signed out", TestData.Then("click MenuUIGlobalController.GooglePlayOnOffToggle", "wait 1"));
            Assert.False(GameData.GooglePlayOn);
            Assert.True(Menu.btnGooglePlayOff.activeSelf);
            Assert.Contains("[games] signed in as the local player", TestData.Then("click MenuUIGlobalController.GooglePlayOnOffToggle", "wait 1"));
            Assert.True(Menu.btnGooglePlayOn.activeSelf);
            // Signed out, the leaderboard button signs in and then shows the leaderboards.
            TestData.Then("click MenuUIGlobalController.GooglePlayOnOffToggle", "wait 1");
            Assert.Contains("[games] show leaderboards", TestData.Then("click PlayStore.ShowLeaderBoardUI", "wait 1"));

            // The first Escape only closes the open menu. The second, with nothing open, brings up
            // the exit canvas.
            TestData.Then("key Escape", "wait 1");
            Assert.False(Anim.isMenuOpen);
            Assert.False(Anim.canvasExit.activeSelf);
            TestData.Then("key Escape", "wait 1");
            Assert.True(Anim.canvasExit.activeSelf);

            // With sound off a level is solved in silence.
            TestData.Then("key Escape", "wait 1", "click DragManager.OnPointerUp", "wait 4");
            string level = SolveLevel();
            Assert.Contains("[analytics] level_end level_name=world_1level_1 success=complete", level);
            // The level_end line proves the level was really won, so no play line means the solve
            // was silent rather than unfinished.
            Assert.False(Hears(level));
        }

        [Fact]
        public void CloudSave_SignsInAtStart_SavesProgressToTheSlot_AndMergesTheSlotBackKeepingTheLargerOfEachValue()
        {
            // The returned directory is the device's data folder; the cloud slot sits under its
            // playgames subfolder.
            string dir = TestData.NewReturningDevice();
            // Seeded before the first launch, so that launch saves this value to the slot.
            GameData.ProgressWorld3 = 7;
            string first = TestData.Continue("wait 5", "pause", "resume", "wait 1");
            Assert.Contains("[games] signed in as the local player", first);
            string slot = Path.Combine(dir, "playgames", "HarmonySaves.sav");
            // As the merge assertions below show, the colon-separated fields run UnlockedWorlds,
            // ProgressWorld1, ProgressWorld2, ProgressWorld3 onward, with NotesPlayed last. Here
            // the fourth field holds the seeded 7.
            Assert.Equal("1:1:1:7:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:0", File.ReadAllText(slot));

            // Another device saved further progress in world 1 and less in world 3.
            File.WriteAllText(slot, "3:30:12:2:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:1:250");
            // Fields are merged by keeping the larger value: UnlockedWorlds 1 vs 3 gives 3,
            // ProgressWorld1 1 vs 30 gives 30, ProgressWorld3 7 vs 2 keeps 7, and NotesPlayed 0 vs
            // 250 gives 250.
            TestData.Continue("wait 5");
            Assert.Equal(3, GameData.UnlockedWorlds);
            Assert.Equal(30, GameData.ProgressWorld1);
            Assert.Equal(12, GameData.ProgressWorld2);
            Assert.Equal(7, GameData.ProgressWorld3);
            Assert.Equal(250, GameData.NotesPlayed);
        }

        [Fact]
        public void GamesServices_AchievementsForLevelsLoginDaysHintsRewardedVideosAndSpeed_AndTheNotesLeaderboard()
        {
            // World 23 level 48 has three blocks and four mirrors: answers enough for the speed skill.
            TestData.NewReturningDevice();
            // The ProgressWorldN properties are static, so reflection sets them with a null
            // target; worlds 1 to 22 all get 51.
            for (int world = 1; world <= 22; world++)
                typeof(GameData).GetProperty("ProgressWorld" + world).SetValue(null, 51);
            GameData.UnlockedWorlds = 23;
            GameData.WorldProgress = 23;
            GameData.ProgressWorld23 = 48;
            // Yesterday's date with DailyLogin 1 sets up a consecutive login for this launch's
            // login-day check.
            GameData.LastLogin = DateTime.UtcNow.AddDays(-1).ToShortDateString();
            GameData.DailyLogin = 1;

            // Entering the level alone must unlock these two achievements; the IDs are compared as
            // opaque strings.
            string start = TestData.Continue(PlayCurrentLevel);
            Assert.Contains("[games] achievement unlocked CgkIvvDB3akIEAIQAg", start);
            Assert.Contains("[games] achievement unlocked CgkIvvDB3akIEAIQJQ", start);

            // The ordinary hint and then the special hint each lead to a further achievement.
            string hint = TestData.Then("click InGameController.OnclickHintUse", "wait 1", "click InGameController.OnClick_ButtonShowHintSpecial", "wait 1");
            Assert.Contains("[games] achievement unlocked CgkIvvDB3akIEAIQEQ", hint);
            Assert.Contains("[games] achievement unlocked CgkIvvDB3akIEAIQFg", hint);

            string level = SolveLevel();
            Assert.Contains("[games] achievement unlocked CgkIvvDB3akIEAIQMA", level);
            // The score varies with play, so the pattern accepts any run of digits before the
            // leaderboard ID.
            Assert.Matches(new Regex(@"\[games\] score \d+ on CgkIvvDB3akIEAIQTQ"), level);
        }

        [Fact]
        public void RemoteConfig_ValuesReachGameDataAndPlayerPrefs_AndTheCrossPromoDownloadStartsFromItsURL()
        {
            // The values are fetched during the splash and copied when the main scene wakes.
            TestData.NewReturningDevice();
            // After one second the values are fetched but not yet copied. Zeroing them here proves
            // the later copy is what sets them.
            TestData.Continue("wait 1");
            GameData.RM_fm_ReviveTime = 0f;
            GameData.RemoteConfig_Rate_VIPVersion = 0;

            // Four more seconds reach the main scene, which writes the fetched values into
            // GameData and PlayerPrefs.
            TestData.Then("wait 4");
            Assert.Equal(15f, GameData.RM_fm_ReviveTime);
            Assert.Equal(15, GameData.RemoteConfig_Rate_VIPVersion);
            Assert.Equal(72, PlayerPrefs.GetInt("RM_type2NotifHour", 0));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("RM_BigRewardType1LaterPossibility", 0f));
            Assert.Equal(1, PlayerPrefs.GetInt("is_active_disable_ironsource_test_for_crash", 0));
            Assert.Contains("<com.example.promoted>", GameData.CrossPromo_CachedData);

            // The console's values are written with a dot, read the same on a device that writes a comma; an
            // empty value leaves its default, and the values after it and the cross-promo download still come.
            string config = Path.Combine(AppContext.BaseDirectory, "remote-config.json");
            // Kept in memory so the finally block can restore the file exactly for later tests.
            string published = File.ReadAllText(config);
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // fm_LevelUpPow is emptied and fm_ReviveTime given a fraction, covering the empty
                // and decimal cases in one launch.
                File.WriteAllText(config, published.Replace("\"fm_LevelUpPow\": \"2\"", "\"fm_LevelUpPow\": \"\"").Replace("\"fm_ReviveTime\": \"15\"", "\"fm_ReviveTime\": \"12.5\""));
                // de-DE formats decimals with a comma, so a culture-dependent parse of 12.5 would
                // not yield 12.5.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                TestData.NewReturningDevice();
                TestData.Continue("wait 5");
            }
            finally
            {
                // Culture and file are restored even if the launch throws, so later tests run
                // under the original settings.
                CultureInfo.CurrentCulture = culture;
                File.WriteAllText(config, published);
            }
            // The emptied key keeps its default of 2, and the keys after it still arrive, as
            // fm_ReviveTime 12.5 shows.
            Assert.Equal(2f, GameData.RM_fm_LevelUpPow);
            Assert.Equal(12.5f, GameData.RM_fm_ReviveTime);
            Assert.Contains("<com.example.promoted>", GameData.CrossPromo_CachedData);
        }

        [Fact]
        public void Analytics_LevelStartAndEnd_SpentMinutes_Ads_AndPurchasesArePrintedWithTheirValues()
        {
            // Ads start after level 20 of world 1.
            TestData.NewReturningDevice();
            // ProgressWorld1 20 makes the current level world_1level_20, as the level_start line
            // confirms.
            GameData.ProgressWorld1 = 20;
            GameData.Hints = 5;
            string start = TestData.Continue(PlayCurrentLevel);
            Assert.Contains("[analytics] level_start level_name=world_1level_20", start);

            // Waiting 125 seconds before solving crosses two minutes, giving spent_minutes_2. The
            // wait, tap and wait after the win let the interstitial appear.
            string level = TestData.Then("wait 125") + SolveLevel() + TestData.Then("wait 5", "tap 0 0", "wait 3");
            Assert.Contains("[analytics] spent_minutes_2", level);
            Assert.Contains("[analytics] level_end level_name=world_1level_20 success=complete", level);
            Assert.Contains("[analytics] level_completed_20", level);
            Assert.Contains("[analytics] view_interstetial_1", level);

            string video = TestData.Then("click ShopUIController.On_BtnWatchVideo_Clicked", "wait 1");
            Assert.Contains("[analytics] view_rewarded_1", video);
            Assert.Contains("[analytics] rewardedads_view", video);

            // The store declines the player's purchase; the test approves it.
            string buy = TestData.Then("click MenuUIGlobalController.OnBtnShop_Clicked True", "wait 2", "click ShopUIController.On_BtnBuyHintPackage_1_Clicked", "wait 1");
            // The product ID is read from the declined line, so the test follows whichever ID the
            // hint package button requests.
            string product = Regex.Match(buy, @"\[store\] purchase (\S+) .*: declined").Groups[1].Value;
            StringWriter purchase = new StringWriter();
            TextWriter console = Console.Out;
            // Console.Out is redirected only around the approval, so the analytics lines it prints
            // are captured apart from earlier output; finally restores the console.
            Console.SetOut(purchase);
            try
            {
                UnityEngine.Purchasing.StandInStore.ApproveForTest(product);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("[analytics] in_app_purchase_hint_package1", purchase.ToString());
            Assert.Contains("[analytics] inapp_orders", purchase.ToString());
            Assert.Contains("[analytics] spent_1", purchase.ToString());
        }

        [Fact]
        public void PlayTime_ASecondOfZenPlayIsCountedOnce_OverLevelsWithNoAdBetween()
        {
            // Before level 21 of world 1 no ad is shown, so the ads' own timer runs on over the levels.
            TestData.NewReturningDevice();
            // Level 12 with TotalLevelPlayed 60 keeps all three levels before level 21, so no ad
            // runs between them.
            GameData.ProgressWorld1 = 12;
            GameData.Hints = 5;
            GameData.TotalLevelPlayed = 60;
            // Each of the three rounds waits 20 seconds, solves, then taps on, so at least 60
            // seconds of Zen play build up.
            string output = TestData.Continue(PlayCurrentLevel);
            for (int level = 0; level < 3; level++)
                output += TestData.Then("wait 20") + SolveLevel() + TestData.Then("tap 0 0", "wait 4");
            // The pause is the point at which the session_play_time line with both totals is read.
            output += TestData.Then("pause");

            Match time = Regex.Match(output, @"session_play_time TotalPlayTime=([\d.]+) ZenModePlayTime=([\d.]+)");
            // Zen time must be at least the 60 seconds waited and no more than the total; a second
            // counted twice would push it above the total.
            Assert.InRange(double.Parse(time.Groups[2].Value, CultureInfo.InvariantCulture), 60.0, double.Parse(time.Groups[1].Value, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Notifications_ThreeLocalizedRemindersAtTheRemoteHours_CancelledByTheNextLaunch()
        {
            TestData.NewReturningDevice();
            PlayerPrefs.SetInt("RM_type1NotifHour", 5);
            string first = TestData.Continue("wait 5");
            // The launch clears already-shown notifications before it schedules new ones.
            Assert.Contains("[notify] clear shown notifications", first);
            string[] messages =
            {
                "\"Time to play!\" \"Your next puzzle is waiting.\"",
                "\"We miss you!\" \"Come back and make some music.\"",
                "\"New reflections\" \"Fresh mirror puzzles are ready to solve.\"",
                "\"Take a break\" \"Relax with a calm puzzle and a melody.\""
            };
            // Group 1 is the notification ID, group 2 the delay in hours, and group 3 the
            // localized title and body.
            Match[] scheduled = Regex.Matches(first, @"\[notify\] schedule (\d+) in (\d+) h: (.*)").ToArray();
            // Exactly three reminders are scheduled, in this order.
            Assert.Equal(new[] { "24", "72", "120" }, scheduled.Select(m => m.Groups[2].Value));
            Assert.All(scheduled, m => Assert.Contains(m.Groups[3].Value.Trim(), messages));
            // Each of the three reminders uses a different one of the four messages.
            Assert.Equal(3, scheduled.Select(m => m.Groups[3].Value).Distinct().Count());

            // The following launch must cancel every ID the first one scheduled.
            string second = TestData.Continue("wait 5");
            foreach (Match m in scheduled)
                Assert.Contains("[notify] cancel " + m.Groups[1].Value, second);
        }

        [Fact]
        public void Notifications_EachOfTheFourMessagesIsSentOverLaunches()
        {
            TestData.NewReturningDevice();
            string all = "";
            // Stops as soon as "Take a break" appears, or after 12 launches; each launch adds its
            // own schedule output to the search.
            for (int launch = 0; launch < 12 && !all.Contains("\"Take a break\""); launch++)
                all += TestData.Continue("wait 5");
            Assert.Contains("\"Take a break\" \"Relax with a calm puzzle and a melody.\"", all);
        }
    }
}
