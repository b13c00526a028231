/*
 * Intro game state: on entry it keeps input enabled but turns off storage, menu and game updating
 * and drawing; leaving it changes nothing.
 */
using Xen;

namespace GameEngine.GameStates
{
    /// <summary>
    /// Game Intro.
    /// </summary>
    public class GameStateIntro : GameState
    {
        public override void Enter()
        {
            Core.AllowInput = true;
            Core.UpdateStorage = false;
            Core.UpdateMenu = false;
            Core.UpdateGame = false;
            Core.DrawMenu = false;
            Core.DrawGame = false;
        }

        public override void Leave()
        {

        }
        /// <summary>
        /// Does no per-frame work and returns UpdateFrequency.Stop on every call.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.Stop;
        }
    }
}
