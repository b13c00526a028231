using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Rematch entry: restarts with the previous settings, calling PrepareMatch like Next Match and
    /// skipping base OnSelect.
    /// </summary>
    internal class EntryRematch : MenuEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntryRematch"/> class.
        /// </summary>
        /// <param name="Position">The position.</param>
        public EntryRematch(Vector2 Position)
            : base(AllMenus.ReMatchMenu, "Rematch", Position)
        {
        }

        /// <summary>
        /// Called when [select].
        /// </summary>
        public override void OnSelect()
        {
            // just prepare the the last level config, which is still active
            Core.MatchManager.PrepareMatch();
        }
    }
}
