/*
 * On entry, blocks input, stops updating and drawing the menu, turns on game updating and drawing,
 * and disables the menu layout; leaving and updating do nothing further.
 */
using Xen;
using Xen.Ex.Graphics2D;

namespace GameEngine.GameStates
{
    public class GameStateTransitionToGame : GameState
    {
        public override void Enter()
        {
            Core.AllowInput = false;
            Core.UpdateMenu = false;
            Core.UpdateGame = true;
            Core.DrawMenu = false;
            Core.DrawGame = true;
            Core.MenuManager.MenuLayout.Disable();
            return;
        }

        public override void Leave()
        {
            return;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.Run;
        }
    }
}
