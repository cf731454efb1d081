/*
 * Drives world 1 levels from the map through TestData scripts and checks both the printed output
 * and the live InGameController, board and GameData. Each test starts a returning device at a
 * chosen level and then taps world points. Plays picks the sound lines out of the output,
 * BlocksLeft reads the lit block icons, and Cell maps a world point back to its board cell.
 */
using System.Linq;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Playing the levels of a world from the home map. Cells are tapped at
    /// their world points (see the level data notes): world 1 level 11 is a 4 x 3 board whose
    /// answer is (4, -12) and (4, 4), with (12, 12) a wrong cell.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Waits 5 s on the map, releases a pointer there to enter the current level, then waits 3
        /// s for it to load; the reset test enters the same way from the map.
        /// </summary>
        static readonly string[] StartNextLevel = { "wait 5", "click DragManager.OnPointerUp", "wait 3" };

        /// <summary>A device whose world 1 goes on at this level, with hints enough that the one-time hint tutorial stays away.</summary>
        static InGameController StartWorld1(int level)
        {
            TestData.NewReturningDevice();
            GameData.ProgressWorld1 = level;
            // With five hints, the hint tests then count down to 4 and 3 as hints are spent.
            GameData.Hints = 5;
            TestData.Continue(StartNextLevel);
            return Object.FindObjectOfType<InGameController>();
        }

        static string[] Plays(string output)
        {
            // Each trimmed line that starts with "play " is one sound played, in order.
            return output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("play ")).ToArray();
        }

        /// <summary>World 1 counts the blocks left with lit icons.</summary>
        static int BlocksLeft(InGameController game)
        {
            // An icon counts as lit when it is active and its alpha is above 0.5, so the faded
            // icons of used blocks are not counted.
            return game.newBlockCountList.Count(i => i.gameObject.activeSelf && i.color.a > 0.5f);
        }

        static Block Cell(InGameController game, float x, float y)
        {
            // Inverts the mapping from cell to tap point: with, say, xLow -4 and interval 8, x 12
            // gives (12 + 4) / 8 = 2. The int cast truncates toward zero, and Single throws unless
            // exactly one cell matches.
            return game.board.BlockList.Single(b => b.X == (int)((x - game.board.xLow) / game.board.interval) && b.Y == (int)((y - game.board.yLow) / game.board.interval));
        }

        [Fact]
        public void TapsPlaceAndRemoveBlocksWithTheMelody_AndAWinPlaysTheChordPraisesAndLoadsTheNextLevel()
        {
            InGameController game = StartWorld1(11);
            Assert.Equal(2, BlocksLeft(game));

            // A placement plays exactly one note, and removing the block plays the same note name
            // with _Reversed added.
            string placed = Plays(TestData.Then("tap 12 12", "wait 1")).Single();
            Assert.Contains(". . o", TestData.Then("board"));
            Assert.Equal(1, BlocksLeft(game));
            Assert.Equal(placed + "_Reversed", Plays(TestData.Then("tap 12 12", "wait 1")).Single());
            Assert.Equal(2, BlocksLeft(game));

            // The wrong cell and one answer cell are placed again, so both blocks are used; a
            // third tap then shows the no-moves tutorial text and places nothing.
            TestData.Then("tap 12 12", "wait 1", "tap 4 -12", "wait 1");
            string noMoves = Object.FindObjectOfType<LocalizationManager>().GetLocalizedValue("KEY_TUT_NO_MOVES");
            Assert.Contains("txtTutorial: " + noMoves, TestData.Then("tap 4 4", "wait 1", "show"));
            Assert.False(Cell(game, 4, 4).UserActionState);

            // Removing the wrong cell frees a block, so the second answer cell completes the
            // level.
            TestData.Then("tap 12 12", "wait 1");
            string win = TestData.Then("tap 4 4", "wait 1", "show");
            Assert.Equal(4, Plays(win).Length); // the note of the last block, then the three of the chord
            Assert.Contains("ahsantObject: Eargasm!", win);
            TestData.Then("wait 3");
            // 3 s after the win every mirror has faded to alpha 0 and the level is marked
            // finished.
            Assert.All(game.board.MirrorList, m => Assert.Equal(0f, m.spriteRenderer.color.a));
            Assert.Equal(InGameController.State.LevelFinished, game.state);

            // A tap anywhere after the finish starts level 12 and saves it as the world 1
            // progress.
            Assert.Contains("level_start level_name=world_1level_12", TestData.Then("tap 30 30", "wait 1"));
            Assert.Equal(12, game.currentLevel.ID);
            Assert.Equal(12, GameData.ProgressWorld1);
        }

        [Fact]
        public void APLevelStepShowsTheNextMirrors_AndTheLastStepReturnsToTheMapWithTheNewProgress()
        {
            // World 1 level 15: step 1's answer is (4, 4); step 2's mirror then asks for (-4, -4) and (-4, 4).
            InGameController game = StartWorld1(15);
            TestData.Then("tap 4 4", "wait 4");
            Assert.Equal(2, game.currentStep);
            Assert.Equal(". . .\n     \n.|# .\n     \n.|# .\n     \n. . .\n", TestData.Then("board"));
            Assert.Equal(2, BlocksLeft(game));

            // After the two answer cells of step 2, a tap following the win leaves the last step
            // for the map.
            TestData.Then("tap -4 -4", "wait 0.5", "tap -4 4", "wait 4", "tap 30 30", "wait 3");
            WorldController world = Object.FindObjectOfType<WorldController>();
            Assert.Equal(16, GameData.ProgressWorld1);
            Assert.False(game.enabled);
            Assert.Equal(WorldController.State.WorldIdle, world.state);
            Assert.Equal(1, world.currentWorld.ID);
            // The seventh child of world 1's map tile is a progress fill, compared here to one
            // decimal place.
            Assert.Equal(0.15f, GameObject.Find("W_UI_1").transform.GetChild(6).GetComponent<UnityEngine.UI.Image>().fillAmount, 1);
        }

        [Fact]
        public void AHintMarksAWrongBlockFirst_ThenShowsACorrectCell_AndCostsOneHintUnlessUnlimited()
        {
            InGameController game = StartWorld1(11);
            // Because a wrong block is on the board, the first hint marks that block as wrong
            // instead of revealing a cell.
            TestData.Then("tap 12 12", "wait 1", "click InGameController.OnclickHintUse", "wait 1");
            Assert.True(Cell(game, 12, 12).IsWrongHint);
            Assert.Contains("txtHintCount: 4", TestData.Then("show"));

            // With the wrong block removed, the next hint reveals one correct, unplaced cell.
            TestData.Then("tap 12 12", "wait 1", "click InGameController.OnclickHintUse", "wait 1");
            Assert.False(Cell(game, 12, 12).IsWrongHint);
            Assert.Single(game.board.BlockList, b => b.IsCorrectHint && b.IsCorrectBlock && !b.UserActionState);
            Assert.Contains("txtHintCount: 3", TestData.Then("show"));
            Assert.Equal(3, GameData.Hints);

            Block shown = game.board.BlockList.Single(b => b.IsCorrectHint);
            // 20000 hints count as unlimited: using one after placing the shown cell leaves the
            // count unchanged and still shows a single cell.
            GameData.Hints = 20000;
            TestData.Then("tap " + (game.board.xLow + shown.X * game.board.interval) + " " + (game.board.yLow + shown.Y * game.board.interval), "wait 1", "click InGameController.OnclickHintUse");
            Assert.Single(game.board.BlockList, b => b.IsCorrectHint);
            Assert.Equal(20000, GameData.Hints);
        }

        [Fact]
        public void WithNoHintsLeft_TheHintButtonOpensTheShopOnTheHintsTab()
        {
            StartWorld1(11);
            // With no hints left, using a hint opens the shop on its hints tab and spends nothing.
            GameData.Hints = 0;
            TestData.Then("click InGameController.OnclickHintUse", "wait 1");
            ShopUIController shop = Object.FindObjectOfType<ShopUIController>();
            Assert.True(shop.CanvasMainShop.activeSelf);
            Assert.True(shop.Canvas_Hints.activeSelf);
            Assert.False(shop.Canvas_NoAds.activeSelf);
            Assert.Equal(0, GameData.Hints);
        }

        [Fact]
        public void ResetFromTheMenuClearsTheBoardAndRestartsTheMelody_AndBackGoesToTheMapKeepingTheLevel()
        {
            InGameController game = StartWorld1(11);
            string first = Plays(TestData.Then("tap 4 4", "wait 1")).Single();
            // Reset is clicked with true from the open menu; afterwards the board holds no placed
            // block and the first note plays again from the start of the melody.
            TestData.Then("tap 12 12", "wait 1", "click MenuUIGlobalController.OnToggleMenuClicked", "wait 1",
                "click InGameController.OnclickResetBlocks true", "wait 1");
            Assert.DoesNotContain("o", TestData.Then("board"));
            Assert.Equal(2, BlocksLeft(game));
            Assert.Equal(first, Plays(TestData.Then("tap 4 4", "wait 1")).Single());

            // Going back to the map disables the level and its header but keeps progress at 11,
            // and entering again restarts level 11.
            TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 1", "click InGameController.OnclickBackToMenu", "wait 3");
            Assert.False(game.enabled);
            Assert.False(game.canvasHeader.activeSelf);
            Assert.Equal(WorldController.State.WorldIdle, Object.FindObjectOfType<WorldController>().state);
            Assert.Equal(11, GameData.ProgressWorld1);
            Assert.Contains("level_start level_name=world_1level_11", TestData.Then("click DragManager.OnPointerUp", "wait 3"));
        }

        [Fact]
        public void WinningLevel50UnlocksTheNextWorld_AndTheMapDrawsTheLineAndOpensItsTile()
        {
            // World 1 level 50, a P-level on a 6 x 5 board.
            StartWorld1(50);
            // Step 1 takes six cells and step 2 takes four, and the 4 s waits let each step's win
            // play out.
            TestData.Then("tap -4 -4", "wait 0.5", "tap -4 4", "wait 0.5", "tap -4 12", "wait 0.5", "tap -4 20", "wait 0.5",
                "tap 4 12", "wait 0.5", "tap 4 20", "wait 4",
                "tap 12 12", "wait 0.5", "tap 12 20", "wait 0.5", "tap 20 12", "wait 0.5", "tap 20 20", "wait 4");
            Assert.Equal(51, GameData.ProgressWorld1);
            Assert.Equal(2, GameData.UnlockedWorlds);
            Assert.Equal(2, GameData.WorldProgress);

            // A tap after the last win returns to the map, which after 9 s shows world 2 selected
            // and named Meadow.
            string map = TestData.Then("tap 40 40", "wait 9", "show");
            WorldController world = Object.FindObjectOfType<WorldController>();
            Assert.Equal(2, world.currentWorld.ID);
            Assert.Equal(WorldController.State.WorldIdle, world.state);
            RectTransform line = (RectTransform)GameObject.Find("worldGuideLine1").transform.GetChild(0);
            // The guide line toward world 2 has grown to its full 500 width, and world 2's tile
            // shows play instead of the lock.
            Assert.Equal(500f, line.sizeDelta.x);
            WorldUI tile = GameObject.Find("W_UI_2").GetComponent<WorldUI>();
            Assert.False(tile.worldBtnImgLock.gameObject.activeSelf);
            Assert.True(tile.worldBtnImgPlay.gameObject.activeSelf);
            Assert.Contains("WorldName: Meadow", map);
        }
    }
}
