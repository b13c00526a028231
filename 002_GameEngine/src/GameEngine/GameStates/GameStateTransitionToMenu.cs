/*
 * Moves the game into menu mode when the state is entered: input off, the menu updated and shown,
 * the game paused and hidden, a random color theme applied and the menu layout enabled.
 */
using Xen;

namespace GameEngine.GameStates
{
    public class GameStateTransitionToMenu : GameState
    {
        public override void Enter()
        {
            Core.AllowInput = false;
            Core.UpdateMenu = true;
            Core.UpdateGame = false;
            Core.DrawMenu = true;
            Core.DrawGame = false;
            Core.GraphicsEngine.ColorTheme.SetTheme(MediaTheme.Random);
            Core.MenuManager.MenuLayout.Enable();
        }


        public override void Leave()
        {
        }


        /// <summary>
        /// Does nothing per frame but ask for a full 60 Hz update.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.FullUpdate60hz;
        }
    }
}
