/*
 * Declares a menu screen titled "Level" with an enumeration of level choices. It also declares an
 * entry type that, when selected, runs the base selection and then removes the top menu from the
 * menu manager.
 */
using Microsoft.Xna.Framework;
using GameEngine;
using GameEngine.Achievements;
using Xen.Graphics;

namespace GameEngine
{
    public class LevelMenu: MenuScreen
    {
        public enum LevelSelection
        {
            TheOne,
            /// <summary>
            /// As the last member it equals the count of levels listed before it, here 1.
            /// </summary>
            NumberOfLevels
        }
        int previousSelection;

        public LevelMenu()
            : base("Level")
        {
        }
    }

    class EntryLevelName : MenuEntry
    {
        public EntryLevelName(string name_, Vector2 Position)
            : base(AllMenus.LevelMenu, name_, Position)
        {
        }

        public override void OnSelect()
        {
            base.OnSelect();
            // Runs after base.OnSelect, so the base selection handling completes before the top
            // menu is removed.
            Core.MenuManager.RemoveFromTop();
        }
    }


}
