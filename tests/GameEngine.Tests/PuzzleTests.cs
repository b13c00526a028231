using System.IO;
using Microsoft.Xna.Framework.Input;
using PuzzleSimple;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>Puzzle jobs: play menu, Simple and Double-Sided puzzles, hints, tutorial, pause and post-game.</summary>
	public class PuzzleTests
	{
		[Fact]
		public void SimplePuzzleCountsMovesIsSolvedAndItsScoreIsSaved()
		{
			GameRun run = new GameRun();
			long movesBefore = 0;
			run.ToMainMenu()
				.StartPuzzle()
				.Do("grid is 4 by 3", () => GameRun.Grid.chipCount == 12)
				.Press(Keys.B)
				.Press(Keys.A)
				.WaitUntil("scrambled", () => GameRun.Grid.GridState == GridState.Play)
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
	}
}
