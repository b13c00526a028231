using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Rematch menu entry that sends the active player back to the main menu.
    /// </summary>
    internal class EntryMainMenu : MenuEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntryMainMenu"/> class.
        /// </summary>
        /// <param name="Position">The position.</param>
        public EntryMainMenu(Vector2 Position)
            : base(AllMenus.ReMatchMenu, "Main Menu", Position)
        {
        }

        /// <summary>
        /// Called when [select].
        /// </summary>
        public override void OnSelect()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, OwnerMenu.activePlayer);

            // Base handling runs only after the transition has been requested.
            base.OnSelect();
        }
    }
}
