/*
 * Checks that start-up reaches the main menu and that Down then Up moves its selection away and
 * back.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameEngine.Tests
{
	/// <summary>The program starts: intro, sign-in, storage and the main menu.</summary>
	public class StartTests
	{
		[Fact]
		public void IntroSignInLeadsToTheMainMenuWhereTheSelectionMoves()
		{
			if (GameRun.RunIsolated()) return;
			// Entries are compared by reference, so Up must return to the very same entry object.
			MenuEntry first = null;
			new GameRun()
				.ToMainMenu()
				.Do("first entry", () => (first = AllMenus.MainMenu.SelectedEntry) != null)
				.Press(Keys.Down)
				.WaitUntil("moved down", () => AllMenus.MainMenu.SelectedEntry != first)
				.Press(Keys.Up)
				.WaitUntil("moved back up", () => AllMenus.MainMenu.SelectedEntry == first)
				.Run();
		}
	}
}
