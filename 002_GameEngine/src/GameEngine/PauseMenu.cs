/*
 * The pause menu screen and its entries. Initiallize fills the menu with five entries, each of
 * whose OnSelect calls the match manager or opens a submenu before running the base handler. The
 * Start button and Cancel both resume the match, but only while input is allowed and this menu is
 * the active one. PressedY stacks the options menu on top of this one.
 */
using Microsoft.Xna.Framework;
using Xen;


namespace GameEngine
{
    public class PauseMenu : MenuScreen
    {

        public PauseMenu()
            : base("Pause Menu")
        {
        }

        public override void Initiallize()
        {           
            // The order of these calls sets the order in which the entries are listed. Options is
            // reached through PressedY, not through an entry in this list.
            EntryList.Add(new EntryResumeGame(Vector2.Zero));
            EntryList.Add(new EntryRestartGame(Vector2.Zero));
            EntryList.Add(new EntryRestartOther(Vector2.Zero));
            EntryList.Add(new EntryPauseMusic(Vector2.Zero));
            EntryList.Add(new EntryQuit(Vector2.Zero));
          
            base.Initiallize();
        }

        public override void Entering(PlayerInformation player)
        {
            // The pause music is requested before base.Entering runs.
            Core.MusicEngine.PlayMusic("PauseMenu");

            base.Entering(player);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
                if (Core.AllowInput)
                {
                    // Only the input of the menu's active player is read. The MenuState check
                    // stops a Start press made while a submenu is on top from resuming the match.
                    if (state.PlayerInput[activePlayer.PlayerIndex].InputState.Buttons.Start.OnPressed &&
                        this.MenuState == MenuState.Active)
                    {
                       Core.MatchManager.ResumeMatch();
                    }
          }
            return base.Update(state);
        }

        public override void Cancel(PlayerInformation player)
        {
            // base.Cancel runs whether or not the match was resumed.
            if (Core.AllowInput)
            {
                if (this.MenuState == MenuState.Active)
                {
                  Core.MatchManager.ResumeMatch();
                }
            }
            base.Cancel(player);
        }

        /// <summary>
        /// The options menu is added on top, so the pause menu remains underneath it. The base
        /// handler is not called.
        /// </summary>
        public override void PressedY(PlayerInformation player)
        {
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, player);
            Core.SoundEngine.PlaySound("MenuOptions");
        }
    }

    /// <summary>
    /// EntryResumeGame
    /// Resumes the paused match.
    /// </summary>
    class EntryResumeGame : MenuEntry
    {

        public EntryResumeGame(Vector2 Position)
            : base(AllMenus.PauseMenu, "Resume", Position)
        {

        }

        public override void OnSelect()
        {
            Core.MatchManager.ResumeMatch();

            base.OnSelect();
        }

    }

    /// <summary>
    /// Restarts the current match.
    /// </summary>
    class EntryRestartGame : MenuEntry
    {

        public EntryRestartGame(Vector2 Position)
            : base(AllMenus.PauseMenu, "Restart", Position)
        {

        }

        public override void OnSelect()
        {
            Core.MatchManager.RestartMatch();

            base.OnSelect();
        }
    }

    /// <summary>
    /// Labelled "Play New", it asks the match manager for a different match instead of the current
    /// one.
    /// </summary>
    class EntryRestartOther : MenuEntry
    {

        public EntryRestartOther(Vector2 Position)
            : base(AllMenus.PauseMenu, "Play New", Position)
        {

        }

        public override void OnSelect()
        {
            Core.MatchManager.RestartAnotherMatch();

            base.OnSelect();
        }
    }

    /// <summary>
    /// Opens the options menu for the player who owns this menu.
    /// </summary>
    class EntryPauseOptions : MenuEntry
    {

        public EntryPauseOptions(Vector2 Position)
            : base(AllMenus.PauseMenu, "Options", Position)
        {

        }
        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.OptionsMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    /// <summary>
    /// Opens the music menu on top of the pause menu for the owning player.
    /// </summary>
    class EntryPauseMusic : MenuEntry
    {

        public EntryPauseMusic(Vector2 Position)
            : base(AllMenus.PauseMenu, "Music", Position)
        {

        }

        public override void OnSelect()
        {
            Core.MenuManager.AddOnTop(AllMenus.MusicMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryQuit : MenuEntry
    {
        public EntryQuit(Vector2 Position)
            : base(AllMenus.PauseMenu, "Quit", Position)
        {

        }

        /// <summary>
        /// Calls MatchComplete first and MatchFinished second, then runs the base selection.
        /// </summary>
        public override void OnSelect()
        {
            Core.MatchManager.MatchComplete();
            Core.MatchManager.MatchFinished();
            base.OnSelect();
        }
    }
}
