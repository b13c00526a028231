/*
 * Builds a menu screen holding a single blank entry that cannot be selected. Its selected and
 * disabled colors are set to its default color and its frame is hidden, so it shows no highlight.
 * Initiallize adds the entry before base.Initiallize runs.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion // Using Statements

namespace GameEngine
{
    internal class EntryControllerLayoutBlank : MenuEntry
    {
        public EntryControllerLayoutBlank(Vector2 position, string info)
        : base(AllMenus.ControllerLayoutMenu, info, position)
        {
            Selectable = false;
            DisabledColor = DefaultColor;
            SelectedColor = DefaultColor;
            _entryFrame.IsVisible = false;
        }
    }

    public class ControllerLayoutMenu : MenuScreen
    {
        public ControllerLayoutMenu()
            : base("Controller Layout Menu")
        {
        }

        public override void Initiallize()
        {
            EntryList.Add(new EntryControllerLayoutBlank(Vector2.Zero, " "));
            base.Initiallize();
        }
    }
}
