/*
 * Drives the running game with simulated key presses to check options, the controller layout,
 * credits, music, the gallery, stats and achievements. Each test chains steps on a GameRun from
 * the main menu and then calls Run. The lambdas read Core's static managers and private fields by
 * name. A value captured in one Do step is read by later lambdas, so those steps depend on the
 * chain's order. The options test runs in two fresh contexts over one save folder, so its second
 * start can only pass on what the first one wrote.
 */
using System.Collections.Generic;
using System.IO;
using GameEngine.Achievements;
using GameEngine.LOGiC;
using GameEngine.Menus.MenuLayouts;
using Microsoft.Xna.Framework.Input;
using PuzzleSimple;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>Menu and media jobs: options, controller layout, credits, music, gallery, stats, achievements.</summary>
	public class MenuAndMediaTests
	{
		/// <summary>
		/// Player one's options file under the run's save folder. The options test waits for this
		/// file and searches its XML text for the saved tag.
		/// </summary>
		static string OptionsFile(GameRun run)
		{
			return Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerOptions");
		}

		/// <summary>
		/// Both halves get the folder from NewSaveFolder, so TheTimeStaysHidden checks what the
		/// next start loads from disk.
		/// </summary>
		[Fact]
		public void OptionsAreSavedWithAKeptWithBAndLoadedOnTheNextStart()
		{
			string folder = GameRun.NewSaveFolder();
			GameRun.InFreshContext(typeof(MenuAndMediaTests), nameof(HideTheTimeThenLeaveTheMovesWithB), folder);
			GameRun.InFreshContext(typeof(MenuAndMediaTests), nameof(TheTimeStaysHidden), folder);
		}

		void HideTheTimeThenLeaveTheMovesWithB(string folder)
		{
			GameRun run = new GameRun(folder);
			// Four Downs reach the time option, Right toggles it and A keeps it, which is waited
			// for in the saved file. Five Downs reach the moves option, whose toggle B then drops,
			// so moves stay shown while time stays hidden.
			run.ToMainMenu()
				.Press(Keys.Y)
				.WaitForMenu(() => AllMenus.OptionsMenu)
				.Press(Keys.Down).Press(Keys.Down).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.Right)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.MainMenu)
				.WaitUntil("saved", () => File.Exists(OptionsFile(run)) && File.ReadAllText(OptionsFile(run)).Contains("<showTime>false</showTime>"))
				.Press(Keys.Y)
				.WaitForMenu(() => AllMenus.OptionsMenu)
				.Press(Keys.Down).Press(Keys.Down).Press(Keys.Down).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.Right)
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Do("moves still shown", () => Core.MenuManager.ActivePlayer.Options.showMoves && !Core.MenuManager.ActivePlayer.Options.showTime)
				.Run();
		}

		/// <summary>
		/// Both values must come from the file saved by the first half, without the moves toggle
		/// that B dropped.
		/// </summary>
		void TheTimeStaysHidden(string folder)
		{
			new GameRun(folder).ToMainMenu()
				.Do("loaded", () => !Core.MenuManager.ActivePlayer.Options.showTime && Core.MenuManager.ActivePlayer.Options.showMoves)
				.Run();
		}

		/// <summary>
		/// Returns true when any hull chip in the current layout has the given _hullVersion, and
		/// false for an empty list. Both fields are named as strings, so renaming them breaks this
		/// only at run time.
		/// </summary>
		static bool HullShown(HullVersion version)
		{
			foreach (HullChip chip in GameRun.Field<List<HullChip>>(Core.MenuManager.MenuLayout, "_hullChipList"))
				if (GameRun.Field<HullVersion>(chip, "_hullVersion") == version)
					return true;
			return false;
		}

		[Fact]
		public void ControllerLayoutShowsBesideOptionsAndCreditsScrollOnX()
		{
			if (GameRun.RunIsolated()) return;
			// Y of the first credits line, set by a Do step and compared by the next wait. Any
			// change counts as scrolling, so the direction is not checked.
			float top = 0;
			new GameRun().ToMainMenu()
				.Press(Keys.Y)
				.WaitForMenu(() => AllMenus.OptionsMenu)
				.Do("controller layout beside the options", () => HullShown(HullVersion.OptionsHull)
					&& Core.GraphicsEngine._controllerLayoutTexHelper.GetTexture() != null)
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Press(Keys.X)
				.WaitForMenu(() => AllMenus.CreditsMenu)
				.Do("credits thank the player", () => HullShown(HullVersion.CreditsHull)
					&& AllMenus.CreditsMenu.EntryList.Exists(e => GameRun.TextOf(e._entryText) == "and Player 1"))
				.Do("first line", () => { top = AllMenus.CreditsMenu.EntryList[0].Position.Y; return true; })
				.WaitUntil("scrolling", () => AllMenus.CreditsMenu.EntryList[0].Position.Y != top)
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Run();
		}

		/// <summary>
		/// Tapping Back must change the song within the playlist, while holding it (Down without
		/// Up) must switch the playlist. Half a second after release, the same song must still
		/// play, so the release itself must not skip. In the music menu, Left, three Downs and A
		/// must play index 2, the third song, of the shown playlist.
		/// </summary>
		[Fact]
		public void BackChangesTheSongOrHeldThePlaylistAndTheMusicMenuPlaysAChoice()
		{
			if (GameRun.RunIsolated()) return;
			int song = -1, playlist = -1;
			new GameRun().ToMainMenu()
				.WaitUntil("music playing", () => Core.MusicEngine.IsEnabled)
				.Do("now playing", () => { song = Core.MusicEngine.GetActiveMusicIndex(); playlist = Core.MusicEngine.GetActivePlaylistIndex(); return true; })
				.Press(Keys.Back)
				.WaitUntil("next song", () => Core.MusicEngine.GetActiveMusicIndex() != song && Core.MusicEngine.GetActivePlaylistIndex() == playlist)
				.Down(Keys.Back)
				.WaitUntil("next playlist", () => Core.MusicEngine.GetActivePlaylistIndex() != playlist)
				.Do("its song", () => { song = Core.MusicEngine.GetActiveMusicIndex(); return true; })
				.Up(Keys.Back)
				.Wait(0.5)
				.Do("the playlist's song still playing", () => Core.MusicEngine.GetActiveMusicIndex() == song)
				.Press(Keys.Down).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.MusicMenu)
				.Press(Keys.Left)
				.Press(Keys.Down).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("third song of the shown playlist", () => Core.MusicEngine.GetActivePlaylistIndex() == playlist
					&& Core.MusicEngine.GetActiveMusicIndex() == 2)
				.Run();
		}

		/// <summary>
		/// Requires play state, a MediaGallery in the world and a private _galleryState whose text
		/// is "Gallering". It is read as object, so its type is not needed.
		/// </summary>
		static bool Galleries()
		{
			return Core.GameStateManager.CurrentGameState == GameState.Play && GameRun.InWorld<MediaGallery>() != null
				&& GameRun.Field<object>(GameRun.InWorld<MediaGallery>(), "_galleryState").ToString() == "Gallering";
		}

		[Fact]
		public void GalleryListsASolvedPictureAndPlaysIt()
		{
			if (GameRun.RunIsolated()) return;
			// MediaID of the scrambled puzzle's picture, stored before solving. It is then looked
			// for in the gallery's unlocked list, in its selected chip and in the puzzle restarted
			// from the play menu.
			uint solved = 0;
			new GameRun().ToMainMenu()
				.Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("empty gallery", () => Galleries() && GameRun.Announced("Completed puzzles will appear here"))
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Press(Keys.Up)
				.StartPuzzle()
				.Scramble()
				.Do("picture", () => { solved = GameRun.Grid.mediaProviderA.GetOwnMediaContentDescription().MediaID; return true; })
				.SolveGrid()
				.WaitUntil("complete", () => GameRun.Grid.GridState == GridState.Complete)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.PostGameMenu)
				.Press(Keys.A)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("gallery", Galleries)
				.Do("solved picture listed", () => GameRun.Field<List<uint>>(GameRun.InWorld<MediaGallery>(), "_unlockedMediaList").Contains(solved))
				.Do("select it", () =>
				{
					// With one picture solved, the selected chip must be that one. A null chip
					// fails the step instead of throwing.
					GalleryChip chip = GameRun.Field<GalleryChip>(GameRun.InWorld<MediaGallery>(), "SelectedChip");
					return chip != null && chip.MediaID == solved;
				})
				.WaitUntil("its picture shown", () => GameRun.Field<GalleryChip>(GameRun.InWorld<MediaGallery>(), "SelectedChip").ChipState == GChipStateEnum.DisplayigContent)
				.Press(Keys.A)
				.WaitUntil("zoomed with its author and best time", () => GameRun.Field<bool>(GameRun.InWorld<MediaGallery>(), "_isFullScreen")
					&& GameRun.Announced(MediaProvider.GetMediaContentDescription(solved).Author) && GameRun.Announced("(Player 1)"))
				.Press(Keys.Enter)
				.WaitUntil("slide show", () => GameRun.Field<bool>(GameRun.InWorld<MediaGallery>(), "doSlideShow"))
				.Press(Keys.X)
				.WaitForMenu(() => AllMenus.PlayMenu)
				.Press(Keys.A)
				.WaitUntil("that picture", () => GameRun.Grid != null && GameRun.Grid.mediaProviderA.GetOwnMediaContentDescription().MediaID == solved)
				.Run();
		}

		[Fact]
		public void StatsShowTheValuesAndTheAchievements()
		{
			if (GameRun.RunIsolated()) return;
			// The 20 chips are the six stats plus fourteen achievements named in the step. A fresh
			// save must show zero progress and zero puzzles solved.
			new GameRun().ToMainMenu()
				.Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.A)
				.WaitUntil("stats", () => GameRun.InWorld<StatsGallery>() != null && Core.GameStateManager.CurrentGameState == GameState.Play)
				.Do("six stats and fourteen achievements", () => GameRun.Field<int>(GameRun.InWorld<StatsGallery>(), "_totalChipCount") == 20)
				.WaitUntil("progress shown", () => GameRun.Announced("Game Progress: 0.0"))
				.Press(Keys.Down)
				.WaitUntil("puzzles solved shown", () => GameRun.Announced("Total puzzles solved: 0"))
				.Press(Keys.B)
				.WaitForMenu(() => AllMenus.MainMenu)
				.Run();
		}

		[Fact]
		public void AchievementsAreEarnedByTheirRuleAndByTheCode()
		{
			if (GameRun.RunIsolated()) return;
			GameRun run = new GameRun();
			run.ToMainMenu()
				.Do("ten thousand moves", () =>
				{
					// Sets the move count past ten thousand directly instead of playing that many
					// moves, then has the achievements re-evaluated from the score.
					PlayerInformation player = Core.MenuManager.ActivePlayer;
					player.ScoreInformation.MovesPerformed = 10001;
					// The next step requires exactly one achievement to be done, so this rule must
					// grant only the moves one.
					player.Achievements.UpdateAchievements(player.ScoreInformation);
					return true;
				})
				.WaitUntil("moves announced", () => GameRun.Announced("You've got the moves"))
				.Do("others not earned", () => Core.MenuManager.ActivePlayer.Achievements.Achievements.FindAll(a => a.IsDone).Count == 1)
				.EnterTheCode()
				.WaitUntil("the code", () => Core.MenuManager.ActivePlayer.Achievements.Achievements.Exists(a => a is AchievementCode && a.IsDone)
					&& GameRun.Announced("The code"))
				.WaitUntil("saved", () => File.Exists(Path.Combine(run.SaveFolder, "Puzzled - Player 1", "PlayerAchievements")))
				.Run();
		}
	}
}
