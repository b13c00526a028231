/*
 * Loading game state: entering it turns off input and both updating and drawing of menu and game,
 * and it asks only for trickle updates. Leave restores nothing, so the next state must switch
 * these flags back on.
 */
using Xen.Ex.Graphics2D;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.GlobalComponents;

namespace GameEngine.GameStates
{
    public class GameStateLoad : GameState
    {
        public override void Enter()
        {
            Core.AllowInput = false;
            Core.UpdateMenu = false;
            Core.UpdateGame = false;
            Core.DrawMenu = false;
            Core.DrawGame = false;
        }

        public override void Leave()
        {
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.Trickle;
        }
    }
}
