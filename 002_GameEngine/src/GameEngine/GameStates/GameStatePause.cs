/*
 * Pause state: on entry it keeps input and the menu updating and drawn, stops game updating and
 * drawing, and enables the menu layout.
 */
using Xen;

namespace GameEngine.GameStates
{
	public class GameStatePause : GameState
	{
		public override void Enter()
		{
			Core.AllowInput = true;
			Core.UpdateMenu = true;
			Core.UpdateGame = false;
			Core.DrawMenu = true;
			Core.DrawGame = false;
			Core.MenuManager.MenuLayout.Enable();
		}

		public override void Leave()
		{
		}

		public override UpdateFrequency Update(UpdateState state)
		{
			return UpdateFrequency.Normal;
		}
	}
}
