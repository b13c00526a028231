/*
 * Game state for the menu: on entry it turns on input and menu updating and drawing and turns off
 * game updating and drawing through the Core flags. Each update asks for full 60 Hz updates, and
 * leaving the state changes nothing.
 */
using Xen;
using Microsoft.Xna.Framework.Audio;
using GameEngine.GlobalComponents;
using GameEngine.Menus.MenuLayouts;
using GameEngine.Graphics.Drawables;
using GameEngine.LOGiC;
using GameEngine.Menus;

namespace GameEngine.GameStates
{
    public class GameStateMenu : GameState
    {
        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            return UpdateFrequency.FullUpdate60hz;
        }

        public override void Enter()
        {
            Core.AllowInput = true;
            Core.UpdateMenu = true;
            Core.UpdateGame = false;
            Core.DrawMenu = true;
            Core.DrawGame = false;
        }

        public override void Leave()
        {

        }
    }
}
