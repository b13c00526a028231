/*
 * Checks saving and loading across program starts, play without a storage device, the trial limits
 * with the unlock menu, and shutdown. Save checks wait for the storage manager to have no pending
 * operations and for files in the save folder. The load check reruns the program in a fresh
 * context over the same folder. Trial checks rely on Guide's trial mode and on
 * TrialTimeComponent's first trial picture.
 */
using System.IO;
using System.Linq;
using GameEngine.Achievements;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PuzzleSimple;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>Saves, trial limits, the unlock screen and exit.</summary>
	public class SaveTrialExitTests
	{
		/// <summary>
		/// Runs in two fresh contexts over one folder, so the score, achievements and shared best
		/// read by TheScoreIsBack must come from files.
		/// </summary>
		[Fact]
		public void ScoreAchievementsAndSharedBestAreLoadedByTheNextStart()
		{
			string folder = GameRun.NewSaveFolder();
			GameRun.InFreshContext(typeof(SaveTrialExitTests), nameof(SolveAPuzzleAndEnterTheCode), folder);
			GameRun.InFreshContext(typeof(SaveTrialExitTests), nameof(TheScoreIsBack), folder);
		}

		void SolveAPuzzleAndEnterTheCode(string folder)
		{
			// The last wait needs the code achievement, an empty storage queue and the SharedScore
			// file together, so this half ends only after everything is written.
			new GameRun(folder).ToMainMenu()
				.StartPuzzle()
				.Scramble()
				.SolveGrid()
				.WaitUntil("complete", () => GameRun.Grid.GridState == GridState.Complete)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.PostGameMenu)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.MainMenu)
				.EnterTheCode()
				.WaitUntil("everything written", () => Core.MenuManager.ActivePlayer.Achievements.Achievements.Exists(a => a is AchievementCode && a.IsDone)
					&& !Core.StorageManager.AreTherePendingOperations()
					&& File.Exists(Path.Combine(folder, "Puzzled Scores", "SharedScore")))
				.Run();
		}

		void TheScoreIsBack(string folder)
		{
			new GameRun(folder).ToMainMenu()
				.WaitUntil("loaded", () =>
				{
					PlayerInformation player = Core.MenuManager.ActivePlayer;
					// The first puzzle uses the trial's first picture, so its shared best is
					// looked up with a one-item list of that id at Easy.
					SharedScore best = Core.SharedScoreManager.GetSharedScore(new System.Collections.Generic.List<uint> { TrialTimeComponent.TrialFirstMediaId }, Dificulty.Easy);
					return player.ScoreInformation.PuzzlesSolved == 1
						&& player.ScoreInformation.SolvedMediaIDList.Contains(TrialTimeComponent.TrialFirstMediaId)
						&& player.Achievements.Achievements.Exists(a => a is AchievementCode && a.IsDone)
						&& best != null && best.MovesMadeGamertag == "Player 1";
				})
				.Run();
		}

		[Fact]
		public void DecliningTheStorageDeviceSavesNothing()
		{
			if (GameRun.RunIsolated()) return;
			// The code achievement is still earned in memory, while storage reports no device in
			// use and nothing pending.
			new GameRun("").ToMainMenu()
				.EnterTheCode()
				.WaitUntil("earned, dropped", () => Core.StorageManager.NotUsingStorageDevice
					&& Core.MenuManager.ActivePlayer.Achievements.Achievements.Exists(a => a is AchievementCode && a.IsDone)
					&& !Core.StorageManager.AreTherePendingOperations())
				.Run();
		}

		[Fact]
		public void TrialPlaysTrialPicturesAndTheMarketplaceSellsNothing()
		{
			if (GameRun.RunIsolated()) return;
			// The play menu's third entry is cast by index to a list of themes, and in trial it
			// offers only "Trial". X on the unlock menu gets a second and must change neither
			// trial mode nor the screen.
			new GameRun().ToMainMenu()
				.Do("unlock offered", () => AllMenus.MainMenu.EntryList.Exists(e => e.GetType().Name == "EntryUnlock"))
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.PlayMenu)
				.Do("themes locked", () => ((MultipleValueEntry<string>)AllMenus.PlayMenu.EntryList[2]).ValueList.SequenceEqual(new[] { "Trial" }))
				.Press(Keys.A)
				.WaitUntil("trial picture", () => Core.GameStateManager.CurrentGameState == GameState.Play && GameRun.Grid != null
					&& GameRun.Grid.mediaProviderA.GetOwnMediaContentDescription().MediaID == TrialTimeComponent.TrialFirstMediaId)
				.Press(Keys.Enter)
				.WaitForMenu(() => AllMenus.PauseMenu)
				.Press(Keys.Up)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Press(Keys.Up)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.UnlockMenu)
				.Press(Keys.X)
				.Wait(1)
				.Do("still a trial", () => Guide.IsTrialMode && Core.MenuManager.CurrentScreen == AllMenus.UnlockMenu)
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Run();
		}

		[Fact]
		public void OnlyWhenTheTestTurnsTrialOffIsTheFullGameOpen()
		{
			if (GameRun.RunIsolated()) return;
			new GameRun().ToMainMenu()
				.Press(Keys.Up)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.UnlockMenu)
				.Do("bought", () => { Guide.SimulateTrialMode = false; return true; })
				.WaitForMenu(() => AllMenus.MainMenu)
				.Do("thanked, unlock gone", () => GameRun.Announced("Thank you for purchasing")
					&& !AllMenus.MainMenu.EntryList.Exists(e => e.GetType().Name == "EntryUnlock"))
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.PlayMenu)
				.Do("every theme", () => ((MultipleValueEntry<string>)AllMenus.PlayMenu.EntryList[2]).ValueList.SequenceEqual(
					new[] { "Unsolved", "Landscapes", "Nature", "Flowers", "Urban", "Abstract", "Random" }))
				.Run();
		}

		[Fact]
		public void ExitWritesThePendingSaveAndEndsTheProgram()
		{
			if (GameRun.RunIsolated()) return;
			GameRun run = new GameRun();
			string options = Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerOptions");
			// Back changes the song, which sets HasSeenSongChange and queues a save that is still
			// pending. The four Downs and A then choose exit. The asserts after Run require
			// shutdown to finish with that options save on disk.
			run.ToMainMenu()
				.WaitUntil("music playing", () => Core.MusicEngine.IsEnabled)
				.Press(Keys.Back)
				.WaitUntil("song change seen, not saved yet", () => Core.MenuManager.ActivePlayer.Options.HasSeenSongChange
					&& Core.StorageManager.AreTherePendingOperations())
				.Press(Keys.Down).Press(Keys.Down).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("shutting down", () => Core.IsShuttingDown)
				.Run();
			Assert.True(Core.HasShutDown);
			Assert.Contains("<HasSeenSongChange>true</HasSeenSongChange>", File.ReadAllText(options));
		}

		[Fact]
		public void WhenTheTrialTimeEndsThePuzzlePausesForTheUnlockScreenAndBQuits()
		{
			if (GameRun.RunIsolated()) return;
			GameRun run = new GameRun();
			// Raised so the long wait for the trial time to end fits within one step.
			run.StepTimeout = 600;
			run.ToMainMenu()
				.StartPuzzle()
				.WaitUntil("trial time over", () => TrialTimeComponent.HasTrialTimeEnded())
				.WaitForMenu(() => AllMenus.UnlockMenu)
				.Do("puzzle paused, time announced", () => Core.GameStateManager.CurrentGameState == GameState.Pause
					&& GameRun.Announced("Trial time has ended"))
				.Press(Keys.B)
				.WaitUntil("shutting down", () => Core.IsShuttingDown)
				.Run();
			Assert.True(Core.HasShutDown);
		}
	}
}
