/*
 * Game-play state: entering it turns input on and switches both updating and drawing from the menu
 * to the game, Leave has nothing to undo, and Update asks for full-frequency updates.
 */
using Xen;

namespace GameEngine.GameStates
{
    //-------------------------------------------------------------------------
    public class GameStatePlay : GameState
    {
        public override void Enter()
        {
            Core.AllowInput = true;

            Core.UpdateMenu = false;
            Core.UpdateGame = true;

            Core.DrawMenu = false;
            Core.DrawGame = true;
        }

        public override void Leave()
        {
            // Do nothing
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.Full;
        }
    }
}
