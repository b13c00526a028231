/*
 * Menu screen with zero enter and exit times whose one task on entering is to have MatchManager
 * prepare a load before the base MenuScreen entering logic runs.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
    //-------------------------------------------------------------------------
    public class LoadMenu : MenuScreen
    {
        //-------------------------------------------------------------------------
        public LoadMenu() : base("Load Game - Though you will never see this")
        {
            this.timeEntering = 0.0f;
            this.timeExiting = 0.0f;
        }

        public override void Entering(PlayerInformation player_)
        {
            Core.MatchManager.PrepareLoad();
            base.Entering(player_);
        }
    }
}
