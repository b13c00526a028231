using Microsoft.Xna.Framework;

namespace GameEngine
{
    internal class EntryNextMatch : MenuEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntryNextMatch"/> class.
        /// </summary>
        /// <param name="Position">The position.</param>
        public EntryNextMatch(Vector2 Position)
            : base(AllMenus.ReMatchMenu, "Next Match", Position)
        {
        }

        /// <summary>
        /// Called when [select].
        /// </summary>
        public override void OnSelect()
        {
            // Prepares a match with no menu transition, and, unlike the menu-switching entries,
            // does not call base OnSelect.
            Core.MatchManager.PrepareMatch();
        }
    }
}
