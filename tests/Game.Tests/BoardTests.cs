/*
 * Checks the world 1 board that InGameController builds, by running the real game in frames
 * instead of building a Board by hand. Each test starts on a new device of a returning player,
 * sets world 1's progress to the level it wants, taps the world on the map and takes the board
 * from the running controller. The assertions compare sets of cells as sorted "X,Y" strings and
 * drive the board only through its public members. The game's state is static and shared between
 * tests, so these tests rely on the test parallelism that TestData turns off.
 */
using System.Linq;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using Entities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The board of world 1 as InGameController loads it from the map (bank "1 - new": level 1 has one
    /// mirror on 3x3, level 5 is a P-level on 3 rows x 4 columns). Cells are the board's doubled indices (X, Y).
    /// </summary>
    public class BoardTests
    {
        /// <summary>A returning player on world 1 with this level to play taps the world on the map.</summary>
        static Board PlayLevel(int level)
        {
            TestData.NewReturningDevice();
            GameData.ProgressWorld1 = level;
            // The waits give the map, and then the level scene, frames to load; without them the
            // controller and its board may not exist yet.
            TestData.Continue("wait 5", "click DragManager.OnPointerUp", "wait 3");
            return UnityEngine.Object.FindObjectOfType<InGameController>().board;
        }

        static string[] Cells(Board board, System.Func<Block, bool> which)
        {
            // Sorting makes the result independent of BlockList order; for example, a block at
            // X=0, Y=2 becomes "0,2".
            return board.BlockList.Where(which).Select(b => b.X + "," + b.Y).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void Level1_OneMirror_TheCorrectCellIsTheFixedCellsReflection_TheTapPicksTheNearestCell_AndTheHintPointsAtIt()
        {
            Board board = PlayLevel(1);

            Assert.Equal(new[] { "0,2" }, Cells(board, b => b.IsFixedBlock));
            Assert.Equal(new[] { "2,2" }, Cells(board, b => b.IsCorrectBlock));
            Assert.Equal(1, board.CorrectBlockCount);

            // Cells sit at world -4, 4 and 12 on both axes.
            Assert.Same(board.BlockList.Single(b => b.X == 2 && b.Y == 2), board.GetClickedBlock(new Vector2(0.5f, 4f)));
            // A tap away from every cell still picks the nearest one: at x=-0.5, -4 is 3.5 away
            // and 4 is 4.5 away, so column 0 wins; the row is picked the same way.
            Assert.Same(board.BlockList.Single(b => b.X == 0 && b.Y == 0), board.GetClickedBlock(new Vector2(-0.5f, -1f)));
            Assert.Same(board.BlockList.Single(b => b.X == 4 && b.Y == 4), board.GetClickedBlock(new Vector2(30f, 30f)));

            CorrectHint hint = board.FindCorrectHintParams();
            Assert.Equal((2, 2), (hint.NotPlacedBlock.X, hint.NotPlacedBlock.Y));
            Assert.Equal((0, 2), (hint.PlacedBlock.X, hint.PlacedBlock.Y));
        }

        [Fact]
        public void Level5_PLevel_IsWinWaitsForExactlyTheCorrectCells_TheHintTakesTheUnplacedOne_AndStep2BuildsOnStep1()
        {
            Board board = PlayLevel(5);
            Assert.Equal(new[] { "0,0", "2,4" }, Cells(board, b => b.IsCorrectBlock));
            Block first = board.BlockList.Single(b => b.X == 0 && b.Y == 0);
            Block second = board.BlockList.Single(b => b.X == 2 && b.Y == 4);
            Block wrong = board.BlockList.Single(b => b.X == 4 && b.Y == 0);
            Assert.False(board.IsWin());

            // Placing a block creates its layer-2 object, but IsWin stays false while a correct
            // cell is still empty.
            first.UserActionState = true;
            Assert.NotNull(first.layer2GameObject);
            Assert.False(board.IsWin());
            Assert.Same(second, board.FindCorrectHintParams().NotPlacedBlock);

            // A wrong cell is cleared before the second correct cell is placed, so the win comes
            // from exactly the correct cells.
            wrong.UserActionState = true;
            Assert.False(board.IsWin());
            wrong.UserActionState = false;
            second.UserActionState = true;
            Assert.True(board.IsWin());

            // Step 2 turns step 1's answers into fixed cells and asks for new ones, so the blocks
            // already placed do not make a win.
            board.SetPlevelStep(2);
            Assert.Equal(new[] { "0,0", "0,4", "2,0", "2,4" }, Cells(board, b => b.IsFixedBlock));
            Assert.Equal(new[] { "4,4", "6,4" }, Cells(board, b => b.IsCorrectBlock));
            Assert.False(board.IsWin());
        }
    }
}
