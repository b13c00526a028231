/*
 * Plays puzzles through GameRun key chains and checks move and hint counting, the double-sided
 * turn and flip, the tutorial, pausing and the post-game menu. StartPuzzle, Scramble and SolveGrid
 * bring the grid to a known state. Checks then read the score engine, the grid state and private
 * grid fields by name. Several tests capture a counter in a Do step and wait for it to grow by
 * exactly one.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using PuzzleSimple;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>Puzzle jobs: play menu, Simple and Double-Sided puzzles, hints, tutorial, pause and post-game.</summary>
	public class PuzzleTests
	{
		/// <summary>
		/// Twelve chips is the 4 by 3 grid. The counter is read after scrambling, so A with Right
		/// must add exactly one move. After Run, the in-memory count and the saved PlayerScore XML
		/// must both show one puzzle solved.
		/// </summary>
		[Fact]
		public void SimplePuzzleCountsMovesIsSolvedAndItsScoreIsSaved()
		{
			if (GameRun.RunIsolated()) return;
			GameRun run = new GameRun();
			long movesBefore = 0;
			run.ToMainMenu()
				.StartPuzzle()
				.Do("grid is 4 by 3", () => GameRun.Grid.chipCount == 12)
				.Scramble()
				.Do("moves so far", () => { movesBefore = Core.ScoreEngine.MovesCounter; return true; })
				.Press(Keys.A, Keys.Right)
				.WaitUntil("a move counted", () => Core.ScoreEngine.MovesCounter == movesBefore + 1)
				.SolveGrid()
				.WaitUntil("complete", () => GameRun.Grid.GridState == GridState.Complete && Core.ScoreEngine.puzzleSolved)
				.Press(Keys.A)
				.WaitUntil("post-game", () => Core.MenuManager.CurrentScreen == AllMenus.PostGameMenu)
				.WaitUntil("score saved", () => File.Exists(Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerScore")))
				.Run();
			Assert.Equal(1, Core.SessionManager.LocalPlayers[0].ScoreInformation.PuzzlesSolved);
			Assert.Contains("<PuzzlesSolved>1</PuzzlesSolved>", File.ReadAllText(Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerScore")));
		}
	
		/// <summary>
		/// Down and Right pick the double-sided kind, which has a second media provider. X turns
		/// the grid to its back before A scrambles. The tutorial goes from moving to flipping, and
		/// L must flip the selected chip and count as one move.
		/// </summary>
		[Fact]
		public void DoubleSidedPuzzleTeachesMovingThenTurnsAndFlipsPiecesCountingEachFlip()
		{
			if (GameRun.RunIsolated()) return;
			long movesBefore = 0;
			Chip selected = null;
			new GameRun().ToMainMenu()
				.StartPuzzle(Keys.Down, Keys.Right)
				.Do("two pictures", () => GameRun.Grid.doubleFaced && GameRun.Grid.mediaProviderB != null)
				.Press(Keys.A)
				.Press(Keys.X)
				.WaitUntil("turned to the back", () => GameRun.Grid.cameraHelper.isSwitched)
				.Press(Keys.A)
				.WaitUntil("scrambled", () => GameRun.Grid.GridState == GridState.Play)
				.Do("the tutorial teaches moving first", () => TutorialStep() == "Move")
				.Press(Keys.Right)
				.Press(Keys.A, Keys.Right)
				.WaitUntil("then flipping", () => TutorialStep() == "FlipHorizontally")
				.Do("selected piece", () =>
				{
					selected = GameRun.Field<Chip>(GameRun.Grid, "selectedChip");
					movesBefore = Core.ScoreEngine.MovesCounter;
					return true;
				})
				.Do("flip state", () => { flippedBefore = selected.IsChipFlipped; return true; })
				.Press(Keys.L)
				.WaitUntil("piece flipped and counted", () => selected.IsChipFlipped != flippedBefore
					&& Core.ScoreEngine.MovesCounter == movesBefore + 1)
				.Run();
		}

		/// <summary>
		/// Set by a Do step and read by the next wait. xUnit builds a new instance for each test,
		/// so this starts false every time.
		/// </summary>
		bool flippedBefore;

		/// <summary>
		/// Compares the grid's private _tutorialState by its text, so the tests need no access to
		/// its type.
		/// </summary>
		static string TutorialStep()
		{
			return GameRun.Field<object>(GameRun.Grid, "_tutorialState").ToString();
		}

		[Fact]
		public void FirstPuzzleTutorialTeachesSolutionHintAndSelectionSizeThenIsSaved()
		{
			if (GameRun.RunIsolated()) return;
			GameRun run = new GameRun();
			// Two As start and scramble the grid, and B shows then hides the solution. Y must
			// count one hint, E must widen the selection to 2, and after Q the tutorial counts as
			// seen. Up then A in the pause menu leaves the puzzle, and the test waits for the seen
			// flag in the options file.
			run.ToMainMenu()
				.StartPuzzle()
				.Press(Keys.A)
				.Press(Keys.A)
				.WaitUntil("scrambled", () => GameRun.Grid.GridState == GridState.Play)
				.Press(Keys.Right)
				.Press(Keys.A, Keys.Left)
				.Press(Keys.B)
				.WaitUntil("solution shown", () => GameRun.Grid.GridState == GridState.ViewSolution)
				.Press(Keys.B)
				.WaitUntil("solution hidden", () => GameRun.Grid.GridState == GridState.Play)
				.Press(Keys.Y)
				.WaitUntil("hint counted", () => Core.ScoreEngine.hintsCounter == 1 && GameRun.Field<bool>(GameRun.Grid, "_hintActivated"))
				.Press(Keys.E)
				.WaitUntil("selection grown", () => GameRun.Field<Microsoft.Xna.Framework.Point>(GameRun.Grid, "selectionSize").X == 2)
				.Press(Keys.Q)
				.WaitUntil("tutorial seen", () => Core.MenuManager.ActivePlayer.Options.HasSeenTutorial)
				.Press(Keys.Enter)
				.WaitUntil("paused", () => Core.MenuManager.CurrentScreen == AllMenus.PauseMenu
					&& Core.GameStateManager.CurrentGameState == GameState.Pause)
				.Press(Keys.Up)
				.Press(Keys.A)
				.WaitUntil("options saved", () => File.Exists(Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerOptions"))
					&& File.ReadAllText(Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerOptions")).Contains("<HasSeenTutorial>true</HasSeenTutorial>"))
				.Run();
		}

		[Fact]
		public void PauseRestartsTheSamePictureAndQuitLeadsToPostGameWhereXReplays()
		{
			if (GameRun.RunIsolated()) return;
			// A copy of the list, taken before the restart, so pictures[0] still holds the first
			// picture afterwards.
			System.Collections.Generic.List<uint> pictures = null;
			// In pause, Down then A restarts the grid in Start, and Up then A quits to post-game.
			// The restart counts as a second play, so PuzzlesPlayed is 2 with none solved.
			new GameRun().ToMainMenu()
				.StartPuzzle()
				.Scramble()
				.Do("pictures", () => { pictures = new System.Collections.Generic.List<uint>(MediaProvider.GetUsedMediaList()); return true; })
				.Press(Keys.Enter)
				.WaitUntil("paused", () => Core.MenuManager.CurrentScreen == AllMenus.PauseMenu
					&& Core.GameStateManager.CurrentGameState == GameState.Pause)
				.Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("restarted", () => Core.GameStateManager.CurrentGameState == GameState.Play && GameRun.Grid != null
					&& GameRun.Grid.GridState == GridState.Start)
				.Do("same picture", () => GameRun.Grid.mediaProviderA.GetOwnMediaContentDescription().MediaID == pictures[0])
				.Press(Keys.A)
				.WaitUntil("scrambled again", () => GameRun.Grid.GridState == GridState.Play)
				.Press(Keys.Enter)
				.WaitUntil("paused again", () => Core.MenuManager.CurrentScreen == AllMenus.PauseMenu
					&& Core.GameStateManager.CurrentGameState == GameState.Pause)
				.Press(Keys.Up)
				.Press(Keys.A)
				.WaitUntil("post-game", () => Core.MenuManager.CurrentScreen == AllMenus.PostGameMenu)
				.Do("played, not solved", () => Core.SessionManager.LocalPlayers[0].ScoreInformation.PuzzlesPlayed == 2
					&& Core.SessionManager.LocalPlayers[0].ScoreInformation.PuzzlesSolved == 0)
				.Press(Keys.X)
				.WaitUntil("same puzzle again", () => Core.GameStateManager.CurrentGameState == GameState.Play && GameRun.Grid != null
					&& GameRun.Grid.mediaProviderA.GetOwnMediaContentDescription().MediaID == pictures[0])
				.Run();
		}
	}
}
