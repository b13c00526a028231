using GameEngine;

using Microsoft.Xna.Framework;

namespace GameEngine
{
    internal class EntryChangeSettings : MenuEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntryChangeSettings"/> class.
        /// </summary>
        /// <param name="Position">The position.</param>
        public EntryChangeSettings(Vector2 Position)
            : base(AllMenus.ReMatchMenu, "ChangeSettings", Position)
        {
        }

        /// <summary>
        /// Called when [select].
        /// </summary>
        public override void OnSelect()
        {
            // Switching to the main menu comes first, so the play menu is then added on top of the
            // main menu rather than the rematch menu.
            Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, OwnerMenu.activePlayer);

            Core.MenuManager.AddOnTop(AllMenus.PlayMenu, OwnerMenu.activePlayer);

            base.OnSelect();
        }
    }
}
