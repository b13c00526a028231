/*
 * Builds the network menu screen, which holds a single status entry at (100, 150). Initiallize
 * adds that entry to EntryList before calling the base setup, while the screen's Entering and the
 * entry's Update simply hand off to their base classes.
 */
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class NetworkMenu : MenuScreen
    {
        #region constructor
        public NetworkMenu()
            : base("Network Menu")
        {
        }
        #endregion
        #region Initiallize
        public override void Initiallize()
        {
            

            EntryList.Add(new EntryNetworkStatus(new Vector2(100, 150)));

            //default functionality for the screen
            base.Initiallize();
        }
        #endregion
        #region Entering
        public override void Entering(PlayerInformation playerInformation)
        {
            base.Entering(playerInformation);
        }
        #endregion
    }
    class EntryNetworkStatus : MenuEntry
    {
        /// <summary>
        /// The base constructor ties the entry to AllMenus.NetworkMenu and gives it the label
        /// "Network Status:".
        /// </summary>
        public EntryNetworkStatus(Vector2 Position)
            : base(AllMenus.NetworkMenu, "Network Status:", Position)
        {
            
        }
        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            return base.Update(state);
        }
    }
}
