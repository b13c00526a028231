/*
 * Entries for the post-game menu: a non-selectable line of information, a Continue entry that
 * leaves for the main menu, and two restart entries that call the match manager. Each action runs
 * before base.OnSelect.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// EntryInfoPostGame
    /// Don't Select it
    /// </summary>
    class EntryInfoPostGame : MenuEntry
    {
        public EntryInfoPostGame(Vector2 position, String info)
            : base(AllMenus.PostGameMenu, info, position)
        {
            // The entry cannot be selected, uses the normal text colour even though it is
            // disabled, and has its frame hidden, so it reads as plain text.
            Selectable = false;
            DisabledColor = Core.MenuGraphics.TextColor;
            _entryFrame.IsVisible = false;
        }
    }

    class EntryContinue : MenuEntry
    {
        public EntryContinue(Vector2 position)
            : base(AllMenus.PostGameMenu, "Continue", position)
        {
        }

        public override void OnSelect()
        {
            // This moves to the main menu with TransitionToMenu instead of stacking a menu on top
            // of this one.
            Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, OwnerMenu.activePlayer);
            base.OnSelect();
        }
    }

    class EntryPostRestartSame : MenuEntry
    {

        public EntryPostRestartSame(Vector2 position)
            : base(AllMenus.PostGameMenu, "Restart Same", position)
        {
        }

        public override void OnSelect()
        {
            Core.MatchManager.RestartMatch();
            base.OnSelect();
        }
    }

    class EntryPostRestartOther : MenuEntry
    {

        public EntryPostRestartOther(Vector2 position)
            : base(AllMenus.PostGameMenu, "Restart Other", position)
        {
        }

        public override void OnSelect()
        {
            Core.MatchManager.RestartAnotherMatch();
            base.OnSelect();
        }
    }

}
